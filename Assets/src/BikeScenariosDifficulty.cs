/*
 * Runtime form of one difficulty tier: its number range and scenario list.
 */
using System.Collections.Generic;

public class BikeScenariosDifficulty
{
	public int difficulty;
	public int minNumber;
	public int maxNumber;
	public List<BikeScenario> scenariosList = new List<BikeScenario>();
}
