/*
 * Image layout with nothing beyond BaseUIModel's position and main hex colour.
 */
using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    public class ImageModel : BaseUIModel
    {
        public ImageModel(Vector3 localPosition, string mainHexColor) : base(localPosition, mainHexColor)
        {
        }
    }
}
