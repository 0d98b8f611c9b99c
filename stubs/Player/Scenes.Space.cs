// The host's part for Space Shapes: its portrait screen (the game builds everything else from its card's template).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterSpace()
        {
            // The product is built for portrait (StandAloneSpaceShapes.Orientation), and its rockets and asteroids fly a
            // zone two screen heights tall that must reach Weldano at the bottom: the device's screen stands upright.
            if (EngineHost.AppStrategy == "StandAloneSpaceShapes") Screen.SetResolution(768, 1136, true);
        }
    }
}
