/*
 * Holds the shooter's fixed tuning constants and, when constructed, builds screen-dependent layout
 * positions from the main orthographic camera. The constructor derives a clamped screen size and
 * four edge coordinates (leftX, rightX, topY, bottomY), then places buttons, line, score, rocket,
 * laser and meteor relative to them. The two movement-settings methods reuse the same private
 * edges to build a vertical movement zone. Camera.main must exist when an instance is created.
 */
using UnityEngine;

public class SpaceShooterSettings
{
    public const string name = "SpaceShapes";
    public const float LINE_OFFSET = 15;
    public const float TINT_SPEED = 700;
    public const int METEOR_OFFSET = 275;
    public const float TUTORIAL_LINE = 250f;
    public const int RIGHT_SCORE = 10;
    public const int SCORE_FACTOR = 10;
    public const float ASTEROID_DELAY = 1f;
    public const int BG_PARTS = 2;
    public const int LEVELS_QUANTITY = 6;
    public const int BG_QUANTITY = 4;
    public const int PLANETS_QUANTITY = 5;
    public const float BG_MOVE_TIME = 50;
    public const float SCORE_CHANGE_TIME = 0.25f;
    public const float MIN_PLANET_MOVE_TIME = 20f;
    public const float MAX_PLANET_MOVE_TIME = 40;
    public const int BUTTONS_QUANTITY = 4;
    public const int SHAPES_QUANTITY = 5;
    public const int COLORS_QUANTITY = 6;
    public const int TUTORIALS_QUANTITY = 2;
    public const float COLLISION_OFFSET = 215f;

    public Vector3 backgroundPosition = new Vector3(0f, 0f, 1020f);
    public Vector3 coverPosition = new Vector3(0f, 0f, 1010f);
    public Vector3 tutorialOffset = new Vector3(10f, -30f, -10f);
    public Vector3 warpPosition = new Vector3(0f, 34f, 1007f);

    public Vector3[] planetPositions = new Vector3[]
    {
        new Vector3(255f, 120f, 1009f),
        new Vector3(-265f, -180f, 1009f)
    };

    public Vector3[] levelSettings = new Vector3[]
    {
        new Vector3(2, 0, 0),
        new Vector3(4, 0, 0),
        new Vector3(2, 4, 1),
        new Vector3(4, 4, 4),
        new Vector3(4, 4, 2),
        new Vector3(4, 4, 0),
    };

    /// <summary>
    /// Has ten entries, while meteorQuantity has six, as many as LEVELS_QUANTITY.
    /// </summary>
    public int[] meteorWaves = new int[] {1, 1, 2, 2, 3, 3, 3, 4, 4, 4};
    public int[] meteorQuantity = new int[] {12, 14, 14, 14, 19, 23};

    public float screenWidth;
    public float screenHeight;

    private float leftX;
    private float rightX;
    private float topY;
    private float bottomY;

    public Vector3[] buttonPositions;
    public Vector3 linePosition;
    public Vector3 scorePosition;
    public Vector3 weldanoPosition;
    public Vector3 mainRocketPosition;
    public Vector3 laserPosition;
    public Vector3 meteorPosition;

    public string[] shapes = new string[] {"circle", "rhombus", "triangle", "cube", "star"};
    public string[] colors = new string[] {"red", "orange", "yellow", "green", "blue", "purple", "white"};
    public string[] warps = new string[] {"blue", "green", "yellow", "pink"};

    public SpaceShooterSettings()
    {
        // orthographicSize is half the visible height, so doubling it gives the full height; width
        // follows from the aspect ratio. For example, size 568 and aspect 0.5625 give 1136 by 639.
        float screenHeight = 2f * Camera.main.orthographicSize;
        float screenWidth = screenHeight * Camera.main.aspect;
        // Each axis is capped on its own, so larger views lay out as if they were at most 768 wide
        // and 1136 high.
        screenHeight = Mathf.Min(screenHeight, 1136f);
        screenWidth = Mathf.Min(screenWidth, 768f);
        // The locals shadow the fields, so the fields receive only the clamped values.
        this.screenWidth = screenWidth;
        this.screenHeight = screenHeight;

        // The edges are fractions of the half-sizes. With 768 by 1136, rightX = 384 * 0.68 =
        // 261.12, topY = 568 * 0.6 = 340.8 and bottomY = -568 * 0.72 = -408.96.
        rightX = screenWidth / 2 * 0.68f;
        leftX = -rightX;
        topY = screenHeight / 2 * 0.6f;
        bottomY = -screenHeight / 2 * 0.72f;

        // This is a two-by-two grid: left and right columns at ±rightX, with the second row 220
        // units above the bottom row.
        buttonPositions = new Vector3[]
        {
            new Vector3(leftX, bottomY, 900),
            new Vector3(rightX, bottomY, 900),
            new Vector3(leftX, bottomY + 220, 900),
            new Vector3(rightX, bottomY + 220, 900),
        };

        linePosition = new Vector3(0f, topY, 1008f);

        float scorePositionY = screenHeight / 2 * 0.9f;
        scorePosition = new Vector3(0f, scorePositionY, 1007f);
        weldanoPosition = new Vector3(-55f, bottomY + 120, 990f);
        mainRocketPosition = new Vector3(0f, bottomY + 100, 980f);
        // The laser sits TUTORIAL_LINE units above the button row's baseline.
        laserPosition = new Vector3(2f, bottomY + TUTORIAL_LINE, 990f);
        // Meteors start METEOR_OFFSET above the top edge, for example 568 + 275 = 843 for a height
        // of 1136.
        meteorPosition = new Vector3(0, screenHeight / 2 + METEOR_OFFSET, 980f);
    }

    public MovementSettings AsteroidMovementSettings()
    {
        MovementSettings settings = new MovementSettings();
        Zone zone = new Zone();
        // The negative height makes the frame reach downward from its y. With height 1136, y = 568
        // + 1375 = 1943 and the height is -2272, so the bottom is at -329.
        zone.frame = new Rect(leftX, screenHeight / 2 + 1375, screenWidth, -screenHeight * 2);
        settings.movementType = MovementType.VerticalFromBottomToTopMovement;
        settings.movementZone = zone;
        // Min and max are equal, so the speed value is fixed rather than ranged.
        settings.minSpeed = MIN_PLANET_MOVE_TIME;
        settings.maxSpeed = MIN_PLANET_MOVE_TIME;
        return settings;
    }

    public MovementSettings RocketMovementSettings()
    {
        MovementSettings settings = new MovementSettings();
        Zone zone = new Zone();
        zone.frame = new Rect(leftX, screenHeight / 2 + 1375, screenWidth, -screenHeight * 2);
        settings.movementType = MovementType.VerticalFromBottomToTopMovement;
        settings.movementZone = zone;
        settings.minSpeed = BG_MOVE_TIME;
        settings.maxSpeed = BG_MOVE_TIME;
        return settings;
    }

    /// <summary>
    /// This is a preset text style for the score: white, 50-point, centred on both anchor and
    /// alignment.
    /// </summary>
    public class ScoreTextSettings : StandaloneTextSettings
    {
        public ScoreTextSettings()
        {
            fontColor = Color.white;
            characterSize = 10f;
            fontSize = 50;
            textAnchor = TextAnchor.MiddleCenter;
            textAlignment = TextAlignment.Center;
        }
    }
}
