using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    /// <summary>
    /// Layout of one screen element: its local position and its main colour as a hex string.
    /// </summary>
    public abstract class BaseUIModel
    {
        public Vector3 LocalPosition { get; private set; }
        public string MainHexColor { get; private set; }

        protected BaseUIModel(Vector3 localPosition, string mainHexColor)
        {
            LocalPosition = localPosition;
            MainHexColor = mainHexColor;
        }
    }
}
