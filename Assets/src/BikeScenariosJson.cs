/*
 * Mirrors the shape of the scenario JSON. BikeLogic converts the jVars into
 * BikeScenariosByDifficultyFromJson, and BikeScenariosParcer turns that into runtime
 * BikeScenariosDifficulty objects.
 */
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class BikeScenarioFromJson
{
	public string id = string.Empty;
	public List<ObstacleSettingsFromJson> scenario = new List<ObstacleSettingsFromJson>();
}

[SerializeField]
public class BikeScenariosDifficultyFromJson
{
	public int difficulty;
	public int minNumber;
	public int maxNumber;
	public List<BikeScenarioFromJson> scenariosList = new List<BikeScenarioFromJson>();
}

[SerializeField]
public class BikeScenariosByDifficultyFromJson
{
	public List<BikeScenariosDifficultyFromJson> scenarios = new List<BikeScenariosDifficultyFromJson>();
}
