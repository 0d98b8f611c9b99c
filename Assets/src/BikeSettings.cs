/*
 * Shared tuning values for the bike game. The static fields can be changed while running, and the
 * consts are fixed at compile time.
 */
using UnityEngine;

public static class BikeSettings
{
    /// <summary>
    /// BikeStateAnimationPlayer writes this value back to the road speed when returning to idle.
    /// </summary>
    public static float ROAD_MOVEMENT_SPEED = 4f;
    public const int CARS_MOVEMENT_SPEED = 1;
    public static float ROAD_MOVEMENT_CONST = 4f;

    public const float FUEL_SPEND_AMOUNT = 2f;
    public const float FUEL_ADD_AMOUNT = 20f;
    public const float FUEL_SUBSTRACT_AMOUNT = -10f;


    public static float CAMERA_ORIGINAL;

    public const float BIKE_TURN_SPEED = 700f;

    public const float ADD_KM_SPEED = 0.02f;

    public static float SPEED_INCREASE = 0.1f;

    public const bool SHOW_SCENARIOS_ID = false;

    public const bool NITRO_BUTTON = false;

    public const float FAIL_TIME = 2f;

}
