/*
 * Places road obstacles in two halves of containers through a BikeScenarioObjectsManager. Init
 * must run before Start, because it sets the containers and creates the objects manager that Fill
 * uses. Each fill hides that half's old obstacles and picks a scenario. It then passes every slot
 * of the scenario to the objects manager for a static and a moveable object, and carCounter is
 * kept across all fills.
 */
using System.Collections.Generic;
using UnityEngine;

// Fills each half of the road with the obstacles of a random scenario of the current difficulty.
public class BikeScenariosManager : MonoBehaviour
{
    public enum ObstacleContainers
    {
        StaticOne,
        StaticTwo,
        MoveableOne,
        MoveableTwo
    }

    public static BikeScenariosManager Instance { get; private set; }

    public BikeScenarioObjectsManager bikeScenarioObjectsManager;

    public int CurrentDifficulty { get; set; }

    public bool EmptyScenarioNeeded { get; set; }

    private BikeObstaclesContainer containers;
    private int carCounter;

    public void Init(BikeObstaclesContainer containers)
    {
        Instance = this;
        this.containers = containers;
        bikeScenarioObjectsManager = new BikeScenarioObjectsManager(gameObject.AddComponent<BikeNumbersManager>());
    }

    private void Start()
    {
        // The bike starts on an empty half; the scenarios are parsed only after BikeView.Init.
        EmptyScenarioNeeded = true;
        // This first fill consumes the flag, so half one gets the empty scenario and half two gets
        // a random one.
        FillContainersOne();
        FillContainersTwo();
    }

    public void FillContainersOne()
    {
        Fill(containers.staticContainerOne, containers.moveableContainerOne, ObstacleContainers.StaticOne, ObstacleContainers.MoveableOne);
    }

    public void FillContainersTwo()
    {
        Fill(containers.staticContainerTwo, containers.moveableContainerTwo, ObstacleContainers.StaticTwo, ObstacleContainers.MoveableTwo);
    }

    private void Fill(Transform staticContainer, Transform moveableContainer, ObstacleContainers staticType, ObstacleContainers moveableType)
    {
        bikeScenarioObjectsManager.HideObstacles(staticType);
        bikeScenarioObjectsManager.HideObstacles(moveableType);
        BikeScenario scenario = GetScenario();
        for (int i = 0; i < scenario.scenario.Length; i++)
        {
            bikeScenarioObjectsManager.GetStaticObject(staticContainer, scenario.scenario[i], i, scenario, staticType);
            // Passed by ref, so any change the manager makes to the counter carries over to later
            // slots and later fills.
            bikeScenarioObjectsManager.GetMoveableObject(moveableContainer, scenario.scenario[i], i, ref carCounter, moveableType);
        }
    }

    private BikeScenario GetScenario()
    {
        if (EmptyScenarioNeeded)
        {
            EmptyScenarioNeeded = false;
            return new BikeScenario { id = "empty", scenario = new BikeScenariosParcer.RoadObjects[30] };
        }
        List<BikeScenariosDifficulty> difficulties = BikeLogic.Instance.scenarios;
        // Takes the last entry whose threshold is at most CurrentDifficulty: thresholds 0, 3, 6
        // with difficulty 4 give the entry 3. If none is low enough, the first entry is used.
        BikeScenariosDifficulty difficulty = difficulties.FindLast(d => d.difficulty <= CurrentDifficulty) ?? difficulties[0];
        return difficulty.scenariosList[Random.Range(0, difficulty.scenariosList.Count)];
    }
}
