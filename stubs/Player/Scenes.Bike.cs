// The host's part of the Math Bike product (StandAloneBike): its level GUI scene holds the panel "game_panel" that BikeView finds
// and BikeGUI fills with the fuel bar, the km and condition texts and the pause button.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static bool bike;

        static void RegisterBike()
        {
            bike = EngineHost.AppStrategy == "StandAloneBike";
        }

        static void StandaloneGuiBike(GameObject gui)
        {
            if (!bike) return;
            Ui(gui, "game_panel", Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        }
    }
}
