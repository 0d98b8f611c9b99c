/*
 * Converts JSON-loaded scenario data into typed scenarios. ParseScenarios walks each difficulty
 * group, copies its difficulty and min/max numbers, and calls ParseScenario for every scenario in
 * it. ParseScenario looks up each obstacle name in the Obstacles table and places the result in a
 * 30-slot array indexed by road position. Bad entries are logged with Debug.LogError and skipped
 * rather than thrown, and unfilled slots stay Empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BikeScenariosParcer
{
    static BikeScenariosParcer()
    {
        // Keys are compared with ==, so lookups are exact and case-sensitive; any name not listed
        // here produces a "Wrong obstacle name" error.
        Obstacles = new Dictionary<string, RoadObjects>
        {
            {"car", BikeScenariosParcer.RoadObjects.Car},
            {"taxi", BikeScenariosParcer.RoadObjects.CarYellow},
            {"police", BikeScenariosParcer.RoadObjects.CarPolice},
            {"fuel_correct", BikeScenariosParcer.RoadObjects.FuelCorrect},
            {"fuel_wrong", BikeScenariosParcer.RoadObjects.FuelWrong},
            {"jump", BikeScenariosParcer.RoadObjects.Jump},
            {"oil", BikeScenariosParcer.RoadObjects.Oil},
            {"wagon", BikeScenariosParcer.RoadObjects.Wagon},
            {"sand1", BikeScenariosParcer.RoadObjects.Sand1},
            {"sand2", BikeScenariosParcer.RoadObjects.Sand2},
            {"sand3", BikeScenariosParcer.RoadObjects.Sand3},
            {"sand4", BikeScenariosParcer.RoadObjects.Sand4},
        };
    }

    public static Dictionary<string, BikeScenariosParcer.RoadObjects> Obstacles;

    /// <summary>
    /// Empty is value 0, the default for new array elements, so it marks a free slot and a failed
    /// lookup.
    /// </summary>
    public enum RoadObjects
    {
        Empty,
        Car,
        CarYellow,
        CarPolice,
        FuelCorrect,
        FuelWrong,
        Jump,
        Oil,
        Wagon,
        Sand1,
        Sand2,
        Sand3,
        Sand4,

    }

    public static BikeScenario ParseScenario(BikeScenarioFromJson scenarioVars, BikeScenariosDifficulty bikeScenariosDifficulty)
    {
        // This scenario array is replaced by resultScenario before returning.
        BikeScenario roadScenario = new BikeScenario()
        {
            id = scenarioVars.id,
            scenario = new RoadObjects[30],
            minNumber = bikeScenariosDifficulty.minNumber,
            maxNumber = bikeScenariosDifficulty.maxNumber,
            difficulty = bikeScenariosDifficulty.difficulty
        };
        RoadObjects[] resultScenario = new RoadObjects[30];
        foreach (var obstacle in scenarioVars.scenario)
        {
            // Only the first obstacle at a position is kept. For example, "car" then "oil" both at
            // position 5 gives slot 5 = Car, and the second entry logs "Wrong position". Positions
            // 30 and above are also rejected.
            if (obstacle.position < resultScenario.Length && resultScenario[obstacle.position] == 0)
            {
                // Local copy captured by the lambda below.
                var obstacleTemp = obstacle;
                // Keys are unique, so at most one pair matches.
                foreach (var roadObjectsPair in Obstacles.Where(pair => pair.Key == obstacleTemp.name))
                {
                    resultScenario[obstacle.position] = roadObjectsPair.Value;
                }
                // A slot still at 0 means the name had no entry in Obstacles.
                if (resultScenario[obstacle.position] == 0)
                    Debug.LogError("Wrong obstacle name: " + obstacle.name);
            }
            else
            {
                Debug.LogError("Wrong position in scenario.");
            }
        }

        roadScenario.scenario = resultScenario;
        return roadScenario;
    }

    public static List<BikeScenariosDifficulty> ParseScenarios(BikeScenariosByDifficultyFromJson scenariosByDifficultyList)
    {
        List<BikeScenariosDifficulty> scenarios = new List<BikeScenariosDifficulty>();
        foreach (BikeScenariosDifficultyFromJson scenariosDifficultyFromJson in
            scenariosByDifficultyList.scenarios)
        {
            BikeScenariosDifficulty bikeScenariosDifficulty = new BikeScenariosDifficulty()
            {
                difficulty = scenariosDifficultyFromJson.difficulty,
                minNumber = scenariosDifficultyFromJson.minNumber,
                maxNumber = scenariosDifficultyFromJson.maxNumber,
                scenariosList = new List<BikeScenario>()
            };
            foreach (var scenarioFromJson in scenariosDifficultyFromJson.scenariosList)
            {
                // Every scenario in a group gets that group's difficulty, minNumber and maxNumber.
                var scenario = ParseScenario(scenarioFromJson, bikeScenariosDifficulty);
                bikeScenariosDifficulty.scenariosList.Add(scenario);
            }
            scenarios.Add(bikeScenariosDifficulty);
        }
        return scenarios;
    }
}
