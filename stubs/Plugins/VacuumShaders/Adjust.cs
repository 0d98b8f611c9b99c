// Stand-in for VacuumShaders Texture Adjustments (Adjust.CopyAndScale): copies a Texture2D into one of the given size.
// The engine stand-in keeps texture pixels as private state (nothing is drawn), so the copy carries the size and settings.
using UnityEngine;

namespace VacuumShaders.TextureAdjustments
{
    public static class Adjust
    {
        public static void CopyAndScale(ref Texture2D source, ref Texture2D destination, int width, int height, bool mipmap)
        {
            Texture2D scaled = new Texture2D(width, height, TextureFormat.RGBA32, mipmap);
            scaled.wrapMode = source.wrapMode;
            scaled.filterMode = source.filterMode;
            scaled.Apply();
            destination = scaled;
        }
    }
}
