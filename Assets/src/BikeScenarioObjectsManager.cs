/*
 * Places pooled road objects into grid cells of obstacle containers and records each one in a list
 * for its container, so HideObstacles can hand the whole container back to BikeObjectPool.
 * Scenario commands are split between GetStaticObject (wagon, fuel, springboard, oil, sand) and
 * GetMoveableObject (cars); commands a method has no case for are ignored. A cell index maps to
 * one of 3 lanes and 10 rows. Fuel objects get a number from bikeNumbersManager in the scenario's
 * range, and sand strips are assembled from several pooled pieces under one wrapper whose collider
 * spans them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BikeScenarioObjectsManager
{
    /// <summary>
    /// One list per container type, chosen by GetObstacleCollectionByType; filled as objects are
    /// placed and emptied by HideObstacles.
    /// </summary>
    private List<BikeRoadObject> staticObstacleContainerOneObjects;
    private List<BikeRoadObject> staticObstacleCOntainerTwoObjects;
    private List<BikeRoadObject> moveableObstacleContainerOneObjects;
    private List<BikeRoadObject> moveableObstacleContainerTwoObjects;
    public BikeNumbersManager bikeNumbersManager;

    public BikeScenarioObjectsManager(BikeNumbersManager bikeNumbersManager)
    {
        staticObstacleContainerOneObjects = new List<BikeRoadObject>();
        staticObstacleCOntainerTwoObjects = new List<BikeRoadObject>();
        moveableObstacleContainerOneObjects = new List<BikeRoadObject>();
        moveableObstacleContainerTwoObjects = new List<BikeRoadObject>();
        this.bikeNumbersManager = bikeNumbersManager;
    }

    /// <summary>
    /// Three lane x positions, and ten row y positions from top to bottom about 107 apart; cell 0
    /// is the top-left cell.
    /// </summary>
    private static readonly float[] xPositions = { -155f, 0f, 155f };
    private static readonly float[] yPositions = { 481, 374, 267, 160, 53, -54, -161, -268, -375, -481 };

    public void GetStaticObject(Transform staticObstacleContainer, BikeScenariosParcer.RoadObjects command, int i,
        BikeScenario currentScenario, BikeScenariosManager.ObstacleContainers containerType)
    {
        switch (command)
        {
            case BikeScenariosParcer.RoadObjects.Wagon:
                var wagon =
                    GetObstacleFromPoolToTransform(staticObstacleContainer, "wagon", containerType, "idle_left");
                // The wagon is taken with the idle_left label, then an animator plays its start
                // label and returns it to idle.
                wagon.gameObject.transform.localPosition = GetCellPosition(i);
                var anim = new BikeObjectAnimator();
                anim.PlayAnimationAndReturnToIdle(wagon.customEntity.wrapper.swfAnimation, "Wagon right onStart", "Wagon left  idle");
                break;

            case BikeScenariosParcer.RoadObjects.FuelCorrect:
                GetFuelObject(true, staticObstacleContainer, currentScenario.minNumber, currentScenario.maxNumber, i, containerType);
                break;

            case BikeScenariosParcer.RoadObjects.FuelWrong:
                GetFuelObject(false, staticObstacleContainer, currentScenario.minNumber, currentScenario.maxNumber, i, containerType);
                break;

            case BikeScenariosParcer.RoadObjects.Jump:
                var spring = GetObstacleFromPoolToTransform(staticObstacleContainer, "springboard", containerType);
                spring.gameObject.transform.localPosition = GetCellPosition(i);
                break;

            case BikeScenariosParcer.RoadObjects.Oil:
                var oil = GetObstacleFromPoolToTransform(staticObstacleContainer, "oil", containerType, "default");
                oil.gameObject.transform.localPosition = GetCellPosition(i);
                break;

            case BikeScenariosParcer.RoadObjects.Sand1:
                // Sand strips sit at z -1 instead of the default -2 that GetCellPosition gives
                // other objects.
                GetSandRoadObject(1, staticObstacleContainer, containerType).gameObject.transform.localPosition = GetCellPosition(i, -1f);
                break;

            case BikeScenariosParcer.RoadObjects.Sand2:
                GetSandRoadObject(2, staticObstacleContainer, containerType).gameObject.transform.localPosition = GetCellPosition(i, -1f);
                break;

            case BikeScenariosParcer.RoadObjects.Sand3:
                GetSandRoadObject(3, staticObstacleContainer, containerType).gameObject.transform.localPosition = GetCellPosition(i, -1f);
                break;

            case BikeScenariosParcer.RoadObjects.Sand4:
                GetSandRoadObject(4, staticObstacleContainer, containerType).gameObject.transform.localPosition = GetCellPosition(i, -1f);
                break;
        }
    }

    /// <summary>
    /// carCounter is owned by the caller and passed by ref so successive cars take successive
    /// labels from BikeStringNames.carStates, wrapping to 0 after the last; with three states it
    /// runs 0, 1, 2, 0.
    /// </summary>
    public void GetMoveableObject(Transform moveableObstacleContainer, BikeScenariosParcer.RoadObjects command, int i, ref int carCounter,
        BikeScenariosManager.ObstacleContainers containerType)
    {
        switch (command)
        {
            case BikeScenariosParcer.RoadObjects.Car:
                var car = GetObstacleFromPoolToTransform(moveableObstacleContainer, "car", containerType,
                    BikeStringNames.carStates[carCounter]);
                var pos = GetCellPosition(i);
                car.gameObject.transform.localPosition = pos;
                carCounter++;
                if (carCounter == BikeStringNames.carStates.Count)
                    carCounter = 0;
                break;

            case BikeScenariosParcer.RoadObjects.CarYellow:
                var taxi = GetObstacleFromPoolToTransform(moveableObstacleContainer, "car_yellow", containerType);
                taxi.gameObject.transform.localPosition = GetCellPosition(i);
                break;

            case BikeScenariosParcer.RoadObjects.CarPolice:

                var police = GetObstacleFromPoolToTransform(moveableObstacleContainer, "car_police", containerType);
                police.gameObject.transform.localPosition = GetCellPosition(i);
                break;
        }
    }

    private BikeRoadObject GetObstacleFromPoolToTransform(Transform obstaclesContainer,
        string name, BikeScenariosManager.ObstacleContainers containerType, string label = "idle", bool needsCollider = true)
    {
        // Every pooled object passes through here, so each one is parented to the container and
        // listed for its container type, including the parts of a sand strip.
        var obstacle = BikeObjectPool.Instance.GetObjectForType(name, label, needsCollider);
        obstacle.gameObject.transform.SetParent(obstaclesContainer);
        PutObstacleInList(obstacle, containerType);
        return obstacle;
    }

    /// <summary>
    /// Column is cellNumber % 3 and row cellNumber / 3; cell 7 gives column 1 and row 2, so (0,
    /// 267, z). Only 0 to 29 keep the row inside yPositions.
    /// </summary>
    public Vector3 GetCellPosition(int cellNumber, float z = -2f)
    {
        int xr = cellNumber % 3;
        int yr = cellNumber / 3;
        var cellPosition = new Vector3(xPositions[xr], yPositions[yr], z);
        return cellPosition;
    }

    public void PutObstacleInList(BikeRoadObject obstacle, BikeScenariosManager.ObstacleContainers containerType)
    {
        GetObstacleCollectionByType(containerType).Add(obstacle);
    }

    public void HideObstacles(BikeScenariosManager.ObstacleContainers containerType)
    {
        var staticCollection = GetObstacleCollectionByType(containerType);
        if (staticCollection.Count == 0)
            return;
        foreach (var obj in staticCollection)
        {
            BikeObjectPool.Instance.PoolObject(obj);
        }
        // Cleared after pooling so the same objects are not returned to the pool twice by a later
        // call.
        staticCollection.Clear();
    }

    private List<BikeRoadObject> GetObstacleCollectionByType(BikeScenariosManager.ObstacleContainers containerType)
    {
        List<BikeRoadObject> collection = new List<BikeRoadObject>();
        switch (containerType)
        {
            case BikeScenariosManager.ObstacleContainers.StaticOne:
                collection = staticObstacleContainerOneObjects;
                break;

            case BikeScenariosManager.ObstacleContainers.StaticTwo:
                collection = staticObstacleCOntainerTwoObjects;
                break;

            case BikeScenariosManager.ObstacleContainers.MoveableOne:
                collection = moveableObstacleContainerOneObjects;
                break;

            case BikeScenariosManager.ObstacleContainers.MoveableTwo:
                collection = moveableObstacleContainerTwoObjects;
                break;

            // An unknown type logs an error and returns a fresh list that is stored nowhere, so
            // objects added to it are not tracked.
            default:
                Debug.LogError("Wrong obstacles container!");
                break;
        }

        return collection;
    }

    /// <summary>
    /// The strip is a SAND wrapper with one bottom piece, a road_end marker attached to the bottom,
    /// length middle pieces stacked upward and one top piece; only the wrapper and road_end are
    /// taken with colliders.
    /// </summary>
    private BikeRoadObject GetSandRoadObject(int length, Transform staticObstacleContainer, BikeScenariosManager.ObstacleContainers containerType)
    {
        var wrapper = GetObstacleFromPoolToTransform(staticObstacleContainer, "SAND", containerType);
        wrapper.gameObject.transform.SetParent(staticObstacleContainer);
        
        float colliderYsize = 0f;

        var bottom = GetObstacleFromPoolToTransform(staticObstacleContainer, "sand_bottom", containerType, "default", false);
        bottom.gameObject.transform.SetParent(wrapper.gameObject.transform);
        // The bottom hangs below the wrapper origin by its collider height, so the first middle
        // piece starts at the origin.
        bottom.gameObject.transform.localPosition = new Vector3(0f, -bottom.colliderSize.y, 0f);
        // colliderYsize sums the collider heights of the bottom, every middle and the top; it
        // becomes the height of the wrapper's collider.
        colliderYsize += bottom.collider.size.y;

        var endOfRoad = GetObstacleFromPoolToTransform(staticObstacleContainer, "road_end", containerType);
        endOfRoad.gameObject.transform.SetParent(bottom.gameObject.transform);
        endOfRoad.gameObject.transform.localPosition = new Vector3(0, -bottom.colliderSize.y / 2, -0.1f);

        float middleHoight = 0;
        for (var i = 0; i < length; i++)
        {
            var middle = GetObstacleFromPoolToTransform(staticObstacleContainer, "sand_middle", containerType, "default", false);
            middle.gameObject.transform.SetParent(wrapper.gameObject.transform);
            // Middle i sits at i times its height; with height h and length 3 they land at 0, h
            // and 2h, and middleHoight ends at 2h, the position of the last middle.
            middle.gameObject.transform.localPosition = new Vector3(0, middle.colliderSize.y * i, 0f);
            middleHoight = middle.colliderSize.y * i;
            colliderYsize += middle.collider.size.y;
        }


        var top = GetObstacleFromPoolToTransform(staticObstacleContainer, "sand_top", containerType, "default", false);
        top.gameObject.transform.SetParent(wrapper.gameObject.transform);
        // The top goes above the last middle, shifted by half the difference between bottom and
        // top heights; with the last middle at 200, bottom 100 and top 80 that is 200 + 10 + 80 =
        // 290.
        top.gameObject.transform.localPosition = new Vector3(0,
            middleHoight + (bottom.colliderSize.y - top.colliderSize.y) / 2 + top.colliderSize.y, 0f);
        colliderYsize += top.collider.size.y;

        wrapper.collider.size = new Vector2(top.collider.size.x, colliderYsize);

        // The collider offset is fixed per length 1 to 4; any other length keeps the offset the
        // pooled wrapper already has.
        switch (length)
        {
            case 1:
                wrapper.collider.offset = new Vector2(0f, -48);
                break;
            case 2:
                wrapper.collider.offset = new Vector2(0f, 12);
                break;
            case 3:
                wrapper.collider.offset = new Vector2(0f, 78);
                break;
            case 4:
                wrapper.collider.offset = new Vector2(0f, 142);
                break;
        }

        return wrapper;
    }

    public void CheckMoveableStuff(BikeScenariosManager.ObstacleContainers containerType)
    {
        var objects = GetObstacleCollectionByType(containerType);
        // Uses world y, so an object counts once it reaches -200 or below; passedBy makes the car
        // effect play once per object.
        foreach (var obstacle in objects.Where(obj => !obj.passedBy && obj.gameObject.transform.position.y <= -200f))
        {
            BikeLogic.Instance.view.BikeEffectsPlayer.CarEffect();
            obstacle.passedBy = true;
        }
    }

    /// <summary>
    /// The font is loaded from Resources and its own material is put on the renderer so the text is
    /// drawn with that font's glyphs.
    /// </summary>
    private TextMesh CreateTextMesh(Transform parent)
    {
        GameObject textMeshGO = new GameObject("textMesh");
        var renderer = textMeshGO.AddComponent<MeshRenderer>();
        var mesh = textMeshGO.AddComponent<TextMesh>();
        textMeshGO.transform.SetParent(parent);
        textMeshGO.transform.localPosition = Vector3.zero;
        var font = Resources.Load("Fonts/DRAguSans-Bold") as Font;
        mesh.font = font;
        mesh.fontSize = 50;
        mesh.characterSize = 15;
        mesh.color = new Color(0.5294118f, 1f, 0.24705882f);
        mesh.alignment = TextAlignment.Center;
        mesh.anchor = TextAnchor.MiddleCenter;
        renderer.material = font.material;
        return mesh;
    }

    private void GetFuelObject(bool isCorrect, Transform parent, int minNumber, int maxNumber, int cellNumber, BikeScenariosManager.ObstacleContainers containerType)
    {
        var fuel = GetObstacleFromPoolToTransform(parent, "fuel", containerType);
        fuel.gameObject.transform.localPosition = GetCellPosition(cellNumber);
        int number = isCorrect
            ? bikeNumbersManager.GenerateCorrectNumber(minNumber, maxNumber)
            : bikeNumbersManager.GenerateWrongNumber(minNumber, maxNumber);
        // A pooled fuel object may keep the BikeFuelNumber from an earlier use; then only its
        // number and text are updated, otherwise the text mesh and component are created once
        // here.
        if (fuel.gameObject.GetComponent<BikeFuelNumber>() != null)
        {
            BikeFuelNumber fuelNUmber = fuel.gameObject.GetComponent<BikeFuelNumber>();
            fuelNUmber.number = number;
            fuelNUmber.SetText();
        }
        else
        {
            TextMesh textMesh = CreateTextMesh(fuel.gameObject.transform);

            BikeFuelNumber fuelNUmber = fuel.gameObject.AddComponent<BikeFuelNumber>();
            fuelNUmber.Init(fuel.customEntity, number, textMesh);
            fuelNUmber.SetText();
        }
    }
}
