/*
 * Holds the string constants and lists the bike minigame uses to look up animation labels, factory
 * objects and GUI elements by name. The tutorial and the view read them from here rather than
 * writing the strings inline. Several constants share a value, so either name reaches the same
 * label or object.
 */
using System.Collections.Generic;

public static class BikeStringNames
{
    public const string NAME = "Bike";

    public const string BIKE_IDLE = "Weldano idle";
    public const string BIKE_SPRINGBOARD = "Weldano springboard";
    public const string BIKE_OIL = "Weldano oil";
    public const string BIKE_NITRO_START = "Weldano turbo start";
    public const string BIKE_NITRO_LOOP = "Weldano turbo loop";
    public const string BIKE_NITRO_END = "Weldano turbo end";
    public const string BIKE_SAND_START = "Weldano sandStart";
    public const string BIKE_SAND_LOOP = "Weldano sand";
    public const string BIKE_SAND_END = "Weldano sandEnd";

    /// <summary>
    /// These repeat the values of BIKE_NITRO_START, BIKE_NITRO_LOOP and BIKE_NITRO_END, and
    /// SAND_START, SAND and SAND_END repeat the BIKE_SAND values, so either name set can be used.
    /// </summary>
    public const string TURBO_START = "Weldano turbo start";
    public const string TURBO_LOOP = "Weldano turbo loop";
    public const string TURBO_END = "Weldano turbo end";
    public const string FAIL = "Weldano fail";
    public const string TURN_RIGHT = "Weldano turnRight";
    public const string TURN_LEFT = "Weldano turnLeft";
    /// <summary>
    /// BikeView.CreatePlayerBike plays this label through BikeStateAnimationPlayer.PlayLabel right
    /// after the bike is built.
    /// </summary>
    public const string AFTER_FAIL = "Weldano afterfail";
    public const string SAND_START = "Weldano sandStart";
    public const string SAND = "Weldano sand";
    public const string SAND_END = "Weldano sandEnd";

    /// <summary>
    /// BikeView.CreateRoad always uses entry 0, so the list needs at least one entry.
    /// </summary>
    public static List<string> backgrounds = new List<string> { "road_background" };
    public static List<string> carStates = new List<string> { "idle", "green_idle", "orange_idle", "violet_idle" };
    /// <summary>
    /// Indexed by BikeLogic.Instance.BikeIndex in BikeView.CreatePlayerBike, so with three entries
    /// the index must be 0 to 2, or the lookup throws ArgumentOutOfRangeException.
    /// </summary>
    public static List<string> bikes = new List<string> { "weldano_bike", "weldano_bike_2", "weldano_bike_3" };

    public const string CAR = "car";
    public const string CAR_YEllOW = "car_yellow";
    public const string CAR_POLICE = "car_police";
    public const string SPRINGBOARD = "springboard";
    public const string SAND_BOTTOM = "sand_bottom";
    public const string SAND_MIDDLE = "sand_middle";
    public const string SAND_TOP = "sand_top";
    public const string OIL = "oil";
    public const string ROAD_END = "road_end";
    public const string ROAD_END_CRASH = "sign crash";
    public const string WAGON = "wagon";
    public const string WAGON_LEFT_IDLE_NAME = "idle_left";
    public const string WAGON_RIGHT_IDLE_NAME = "idle_right";
    public const string WAGON_LEFT_IDLE = "Wagon left  idle";
    public const string WAGON_RIGHT_IDLE = "Wagon right  idle";
    public const string WAGON_LEFT_START = "Wagon right onStart";
    public const string WAGON_RIGHT_START = "Wagon left onStart";

    public const string FUEL = "fuel";
    public const string FUEL_IDLE = "number idle";
    public const string FUEL_RIGHT_DROP = "number onRightDrop";
    public const string FUEL_WRONG_DROP = "number onWrongDrop";

    public const string SAND_CONTAINER = "SAND";

    public const string GUI_FUEL_BAR_BG = "fuel_bar_bg";
    public const string GUI_FUEL_BAR_FILLER = "fuel_bar_filler";
    public const string GUI_FUEL_BAR_KM = "fuel_bar_km";
    public const string GUI_FUEL_BAR_BOTTOM = "fuel_bar_botton";
    public const string GUI_PAUSE_BUTTON_BACK = "pause_button_back";
    public const string GUI_PAUSE_BUTTON_FRONT = "pause_button_front";

    /// <summary>
    /// Factory object name for the animated hand that BikeTutorial.Init creates.
    /// </summary>
    public const string TUTORIAL_HAND = "tutorial_hand";
}
