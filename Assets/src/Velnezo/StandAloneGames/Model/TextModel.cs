/*
 * Text layout: adds font size, outline hex colour and outline distance to BaseUIModel's position
 * and main colour; all values are fixed at construction.
 */
using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    public class TextModel : BaseUIModel
    {
        public int FontSize { get; private set; }
        public string OutlineHexColor { get; private set; }
        public Vector2 OutlineDistance { get; private set; }

        public TextModel(Vector3 localPosition, string mainHexColor, int fontSize, string outlineHexColor, Vector2 outlineDistance)
            : base(localPosition, mainHexColor)
        {
            FontSize = fontSize;
            OutlineHexColor = outlineHexColor;
            OutlineDistance = outlineDistance;
        }
    }
}
