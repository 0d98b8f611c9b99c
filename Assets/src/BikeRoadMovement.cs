/*
 * Scrolls three pairs of transforms down the screen each LateUpdate unless the game is paused:
 * background pieces, static-object containers and moveable-object containers. When one piece of a
 * pair reaches minY it jumps to maxY and its partner is set to 0, so the pair keeps leapfrogging.
 * A wrap of the moveable pair asks BikeScenariosManager to refill that set of containers and
 * releases the waiting static piece. Every 200 units of travel, the lower moveable container is
 * checked. Each frame also drains fuel and adds distance. Init must run first, because it places
 * the second piece of each pair at maxY.
 */
using System.Diagnostics;
using UnityEngine;

public class BikeRoadMovement : MonoBehaviour {
    public static BikeRoadMovement Instance;

    public float roadSpeed = BikeSettings.ROAD_MOVEMENT_SPEED;
    public Transform backGroundOne;
    public Transform backGroundTwo;
    public Transform staticObjectsOne;
    public Transform staticObjectsTwo;
    public Transform moveableObjectsContainerOne;
    public Transform moveableObjectsContainerTwo;

    private float backgroundPartOneY;
    private float backgroundPartTwoY;

    private float staticPartOneY;
    private float staticPartTwoY;

    private float moveablePartOneY;
    private float moveablePartTwoY;

    /// <summary>
    /// Both bounds come from the road placeholder's y scale, so a piece travels from +scale to
    /// -scale before it wraps.
    /// </summary>
    private float minY;
    private float maxY;

    /// <summary>
    /// A static piece that has wrapped stays parked at maxY while its flag is set. Only a wrap of
    /// the moveable pair clears the flag.
    /// </summary>
    private bool partOneIsWaiting;
    private bool partTwoIsWaiting;

    /// <summary>
    /// Counts the distance the first moveable container has travelled since the last obstacle
    /// check.
    /// </summary>
    private float step;

    public void Init(Transform backGroundOne, Transform backGroundTwo, Vector3 roadPlaceholderLocalScale, Transform moveableObjectsContainerOne, Transform moveableObjectsContainerTwo, Transform staticObjectsOne, Transform staticObjectsTwo)
    {
        Instance = this;
        this.backGroundOne = backGroundOne;
        this.backGroundTwo = backGroundTwo;
        this.staticObjectsOne = staticObjectsOne;
        this.staticObjectsTwo = staticObjectsTwo;
        this.moveableObjectsContainerOne = moveableObjectsContainerOne;
        this.moveableObjectsContainerTwo = moveableObjectsContainerTwo;
        minY = -roadPlaceholderLocalScale.y;
        maxY = roadPlaceholderLocalScale.y;

        // Chained assignment: background two and static container two both start at maxY.
        backGroundTwo.position = staticObjectsTwo.position = new Vector3(backGroundOne.position.x, maxY, backGroundOne.position.z);

        moveableObjectsContainerTwo.position = new Vector3(moveableObjectsContainerOne.position.x, maxY,
            moveableObjectsContainerOne.position.z);
        // Static piece two stays parked until moveable container one first wraps.
        partTwoIsWaiting = true;
    }

    public void LateUpdate()
    {
        if(LevelLogic.Instance == null || LevelLogic.Instance.isPausedNow || BikeLogic.Instance.IsPaused)
                return;
        MoveBackground();
        MoveStaticContainer();
        MoveMoveableContainer();
        // Fuel drops by 2 per second. Distance grows by 0.02 × roadSpeed per second.
        BikeFuelManager.Instance.ChangeFuelBarFillAmount(-2* Time.deltaTime);
        BikeFuelManager.Instance.AddKm(0.02f * Time.deltaTime * roadSpeed);
    }

    private void MoveMoveableContainer()
    {
        moveablePartOneY = CalculateMoveableContainerNextPosition(moveableObjectsContainerOne);
        moveablePartTwoY = CalculateMoveableContainerNextPosition(moveableObjectsContainerTwo);

        // Only one container can wrap per frame, because the second test is an else-if.
        if (moveablePartOneY <= minY)
        {
            moveablePartOneY = maxY;
            // The partner is snapped to exactly 0, so per-frame rounding does not leave a gap
            // between the pair.
            moveablePartTwoY = 0;
            partTwoIsWaiting = false;
            BikeScenariosManager.Instance.FillContainersOne();
        }
        else if (moveablePartTwoY <= minY)
        {
            moveablePartTwoY = maxY;
            moveablePartOneY = 0;
            partOneIsWaiting = false;
            BikeScenariosManager.Instance.FillContainersTwo();
        }

        var nextPosition = moveableObjectsContainerOne.position;
        nextPosition.y = moveablePartOneY;
        // On the frame container one wraps, its jump from near minY up to maxY also counts toward
        // the 200.
        step += Mathf.Abs(moveableObjectsContainerOne.position.y - nextPosition.y);
        if (step >= 200)
        {
            BikeScenariosManager.ObstacleContainers container = BikeScenariosManager.ObstacleContainers.MoveableOne;
            // Chooses the lower of the two moveable containers. When both are at the same height,
            // MoveableOne is chosen.
            if (moveableObjectsContainerOne.position.y > moveableObjectsContainerTwo.position.y)
                container = BikeScenariosManager.ObstacleContainers.MoveableTwo;
            BikeScenariosManager.Instance.bikeScenarioObjectsManager.CheckMoveableStuff(container);
            step = 0;
        }
        
        moveableObjectsContainerOne.position = nextPosition;
        nextPosition = moveableObjectsContainerTwo.position;
        nextPosition.y = moveablePartTwoY;
        moveableObjectsContainerTwo.position = nextPosition;
    }

    private void MoveStaticContainer()
    {
        if (!partOneIsWaiting)
        {
            staticPartOneY = CalculateStaticContainerNextPosition(staticObjectsOne);

            // The wrapping piece parks at maxY and waits for a moveable wrap to release it.
            if (staticPartOneY <= minY)
            {
                staticPartOneY = maxY;
                staticPartTwoY = 0;
                partOneIsWaiting = true;
            }

            var nextPosition = staticObjectsOne.position;
            nextPosition.y = staticPartOneY;
            staticObjectsOne.position = nextPosition;
        }

        if (!partTwoIsWaiting)
        {
            staticPartTwoY = CalculateStaticContainerNextPosition(staticObjectsTwo);

            if (staticPartTwoY <= minY)
            {
                staticPartTwoY = maxY;
                staticPartOneY = 0;
                partTwoIsWaiting = true;
            }

          
                var nextPosition = staticObjectsTwo.position;
                nextPosition.y = staticPartTwoY;
                staticObjectsTwo.position = nextPosition;
        }
    }

    private void MoveBackground()
    {
        backgroundPartOneY = CalculateStaticContainerNextPosition(backGroundOne);
        backgroundPartTwoY = CalculateStaticContainerNextPosition(backGroundTwo);

        // Wraps at most one background piece per frame, with the same partner-to-zero rule as the
        // moveable pair.
        if (backgroundPartOneY <= minY)
        {
            backgroundPartOneY = maxY;
            backgroundPartTwoY = 0;
        }
        else
        {
            if (backgroundPartTwoY <= minY)
            {
                backgroundPartTwoY = maxY;
                backgroundPartOneY = 0;
            }
        }
        var nextPosition = backGroundOne.position;
        nextPosition.y = backgroundPartOneY;
        backGroundOne.position = nextPosition;

        nextPosition = backGroundTwo.position;
        nextPosition.y = backgroundPartTwoY;
        backGroundTwo.position = nextPosition;
    }

    private float CalculateMoveableContainerNextPosition(Transform transf)
    {
        
        // The y value is truncated to 4 decimals, then lowered by (roadSpeed - 0.5) × 100 ×
        // deltaTime. At a roadSpeed of 10 and a deltaTime of 0.02, a moveable container drops 19
        // units per frame and a static one 20.
        return ((int)(transf.position.y * 10000) - (roadSpeed - 0.5f) * 1000000 * Time.deltaTime) / 10000.0f;
    }
    private float CalculateStaticContainerNextPosition(Transform transf)
    {
        return ((int)(transf.position.y * 10000) - (roadSpeed) * 1000000 * Time.deltaTime) / 10000.0f;
    }

    public void ToggleRoadSpeed()
    {
        // Above the settings speed, roadSpeed returns to that setting. At or below it, roadSpeed
        // becomes 10.
        roadSpeed = roadSpeed > BikeSettings.ROAD_MOVEMENT_SPEED ? BikeSettings.ROAD_MOVEMENT_SPEED : 10;
    }

    public Transform GetTopContainer()
    {
        // Returns the higher static container. When both are at the same height, it returns
        // staticObjectsTwo.
        return staticObjectsOne.position.y > staticObjectsTwo.position.y ? staticObjectsOne : staticObjectsTwo;
    }
}
