/*
 * Holds the runner's tuning values: positions, timings, platform and grass layout, and the rival's
 * run distance. Scenario parameters come from the scenario's jVars. DefaultMovementSettings builds
 * the lane movement used when none is supplied.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunnerSettings
{
	public ScenarioSettings scenarioSettings;

	public float itemAppearDelay = 3;
	public float itemJumpTime = 0.6f;

	public float tutorialDelay = 1.1f;
	public float gameOverDelay = 1.5f;

	public Vector3 characterPosition = new Vector3(-300, -186, 1);
	public Vector3 enemyPosition = new Vector3(100, -206, 1);
	public Vector3 hintPosition = new Vector3(0f, 266f, 1f);
	public Vector3 handPosition = new Vector3(378, -200, -2);
	public Vector3 buttonPosition = new Vector3(428, -250, -1);

	public Vector3 backgroundPosition = new Vector3(0, 10, 1000);

	public float platformsSpeed = 307f;
	public int platformsCount = 2;
	public int platformBlocksCount = 6;
	public float platformsStartX = -600;
	public float platformStartY = -379f;
	public float platformStartZ = 10f;
	public float platformBlockShift = 280;
	public int blocksSegmentsCount = 4;

	public int grassSegmentsCount = 3;

	public Vector3 grassStartPos = new Vector3(-600, -224, 15);
	public float grassSpeed = 207;
	public int grassBlocksCount = 3;

	public float enemyRunDistance = 260f;

	public RunnerSettings(ScenariosObject scenario)
	{
		// When the jVars do not convert, the class defaults apply, such as 12 stars and question
		// 7.
		scenarioSettings = ScenarioParamsConverter.ConvertJVars<ScenarioSettings>(scenario.jVars) ?? new ScenarioSettings();
	}

	public MovementSettings DefaultMovementSettings()
	{
		MovementSettings defMovementSettings = new MovementSettings();
		Zone zone = new Zone();

		zone.id = "001";
		zone.placementType = "none";
		// The zone spans x from -812 to 812 and y from -334 to 266. With right-to-left movement,
		// GetEndPoint sends blocks to x = -812.
		zone.frame = new Rect(-812, -334, 1624, 600);

		defMovementSettings.movementType = MovementType.HorizontalFromRightToLeftMovement;
		defMovementSettings.movementZone = zone;

		// Equal minimum and maximum speeds fix the speed at 30.
		defMovementSettings.minSpeed = 30;
		defMovementSettings.maxSpeed = 30;

		return defMovementSettings;
	}

	public class ScenarioSettings
	{
		public Dictionary<string, string> tutorial;
		public int math_range = 2;
		public int question = 7;
		public int question_range = 2;
		public int starsCount = 12;
	}
}
