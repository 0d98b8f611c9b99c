/*
 * Moves an object's local position across a rectangular zone taken from its entity's movement
 * settings, either edge to edge along one axis or between random points. Init copies the settings,
 * turns a speed percentage into units per second, fixes the direction, caches the transform and
 * first leg's end point, then subscribes to level-state changes and movement notifications. When
 * the level reaches CardPlaying, Move starts the MoveObject coroutine, which interpolates from
 * start to end and writes x and y to the transform each frame while not paused. At the end of a
 * leg PlaceOnStart either stops (moveOnce) or jumps to a fresh start point and runs another leg.
 * Enable and disable notifications aimed at this object toggle isMoving and the inherited pause
 * counter.
 */
using UnityEngine;


public class LinearMovementComponent : BaseComponent
{
    public MovementType type;
    public float currentCalculatedSpeed;
    public Vector3 currentPosition;

    [SerializeField]
    public Rect movementZone;

    [SerializeField]
    protected Vector3 startPoint;

    [SerializeField]
    protected Vector3 endPoint;

    [SerializeField]
    protected Transform cachedTransform;

    public MovementSettings settings;

    protected bool isMoving;
    protected bool moveOnce;

    public bool MoveOnce
    {
        get
        {
            return moveOnce;
        }
        set
        {
            moveOnce = value;
        }
    }

    /// <summary>
    /// Length that percentage speeds are scaled against: 768 for vertical types, 1024 for floating
    /// and horizontal ones; any other type logs a warning and yields 0, which makes the computed
    /// speed 0.
    /// </summary>
    protected float RectSide
    {
        get
        {
            switch (type)
            {
                case MovementType.VerticalMovement:
                case MovementType.VerticalFromBottomToTopMovement:
                case MovementType.VerticalFromTopToBottomMovement:
                    return 768f;
                case MovementType.FloatingMovement:
                case MovementType.HorizontalMovement:
                case MovementType.HorizontalFromLeftToRightMovement:
                case MovementType.HorizontalFromRightToLeftMovement:
                    return 1024f;
                default:
                    Debug.LogWarning(type + " doesn't have side setting");
                    return 0;
            }
        }
    }

    public override void Init()
    {
        settings = EntityObject.entity.interactiveObject.movementSettings;
        CustomizeMovementSettings();
        LevelLogic.Instance.onLevelStateChanged += StartMove;

        NotificationCenter.Instance.AddObserver(this, DisableMovement, NotificationName.DISABLE_MOVEMENT);
        NotificationCenter.Instance.AddObserver(this, EnableMovement, NotificationName.ENABLE_MOVEMEN);
    }

    public void CustomizeMovementSettings()
    {
        type = settings.movementType;
        movementZone = settings.movementZone.frame;
        // Speed is a percentage of RectSide per second, e.g. a random value of 25 on a horizontal
        // type gives 1024 * 25 / 100 = 256 units per second.
        currentCalculatedSpeed = RectSide * UnityEngine.Random.Range(settings.minSpeed, settings.maxSpeed) / 100f;
        // The generic vertical and horizontal types are resolved to a concrete direction by a coin
        // flip before GetEndPoint runs, since the point getters only handle concrete types.
        if (type == MovementType.VerticalMovement)
        {
            type = UnityEngine.Random.value > 0.5f ? MovementType.VerticalFromBottomToTopMovement : MovementType.VerticalFromTopToBottomMovement;
        }

        if (type == MovementType.HorizontalMovement)
        {
            type = UnityEngine.Random.value > 0.5f ? MovementType.HorizontalFromLeftToRightMovement : MovementType.HorizontalFromRightToLeftMovement;
        }

        cachedTransform = transform;
        // The first leg starts wherever the object already sits; later legs start from
        // GetStartPoint.
        startPoint = cachedTransform.localPosition;
        endPoint = GetEndPoint();

        isMoving = true;
    }

    protected virtual void EnableMovement(Notification obj)
    {
        if (obj.sender.gameObject == gameObject)
        {
            UnPause();
            // Movement resumes only if the object lies inside the zone, edges included, and no
            // pause remains after UnPause.
            if (movementZone.ContainsWithBoundaries(cachedTransform.localPosition) && PauseCounter == 0)
            {
                isMoving = true;
            }
        }
    }

    protected virtual void DisableMovement(Notification obj)
    {
        // The isMoving check means Pause is called only while movement is active, so repeated
        // disable notifications don't call it again.
        if (obj.sender.gameObject == gameObject && isMoving)
        {
            isMoving = false;
            Pause();
        }
    }

    void OnDestroy()
    {
        LevelLogic.Instance.onLevelStateChanged -= StartMove;

    }

    void StartMove(LevelState state)
    {
        if (state != LevelState.CardPlaying)
        {
            return;
        }
        // Unsubscribing on the first CardPlaying makes movement start only once.
        LevelLogic.Instance.onLevelStateChanged -= StartMove;
        Move();

    }

    public void Move()
    {
        // An object outside the zone starts with isMoving false; the coroutine still runs but
        // neither advances nor moves it until EnableMovement sets isMoving.
        if (!movementZone.ContainsWithBoundaries(cachedTransform.localPosition))
        {
            isMoving = false;
        }
        StartCoroutine("MoveObject");
    }

    public void StopMovement()
    {
        StopCoroutine("MoveObject");
    }

    System.Collections.IEnumerator MoveObject()
    {
        // Duration comes from the 2D distance, z ignored: 512 units at 256 units per second gives
        // 2 seconds. With zero speed and a nonzero distance the duration is infinite.
        float moveTime = Vector2.Distance(startPoint, endPoint) / currentCalculatedSpeed;
        float accumulatedTime = 0;

        while (accumulatedTime < moveTime)
        {
            // While paused or stopped, accumulatedTime is frozen, so the leg resumes at the same
            // fraction; the loop still yields every frame.
            if (PauseCounter == 0 && isMoving)
            {
                // The fraction is taken before deltaTime is added, so it stays below 1 and the
                // loop never writes the exact end point; PlaceOnStart jumps from there.
                currentPosition = Vector3.Lerp(startPoint, endPoint, accumulatedTime / moveTime);
                accumulatedTime += Time.deltaTime;
            }
            SetPosition();
            yield return null;
        }
        PlaceOnStart();
    }

    void SetPosition()
    {
        if (!isMoving || PauseCounter > 0)
        {
            return;
        }
        // Only x and y are applied; the object keeps its own z depth.
        cachedTransform.localPosition = new Vector3(currentPosition.x, currentPosition.y, cachedTransform.localPosition.z);
    }

    protected void PlaceOnStart()
    {
        if (moveOnce)
        {
            StopMovement();
            return;
        }
        // Only the start is recomputed; endPoint stays as first computed, so a floating object
        // runs from a new random point to the same end each leg.
        startPoint = GetStartPoint();
        currentPosition = startPoint;
        SetPosition();
        // Each leg is a new coroutine started as the previous one finishes.
        StartCoroutine("MoveObject");
    }

    protected Vector3 GetStartPoint()
    {
        Vector3 thisObjectPosition = cachedTransform.localPosition;
        switch (type)
        {
            case MovementType.FloatingMovement:
                // A uniform random point inside the zone; z is 0 but only x and y are ever
                // applied.
                return new Vector3(movementZone.x + (movementZone.width * UnityEngine.Random.value), movementZone.y + movementZone.height * UnityEngine.Random.value);
            case MovementType.VerticalFromBottomToTopMovement:
                return new Vector3(thisObjectPosition.x, movementZone.y);
            case MovementType.VerticalFromTopToBottomMovement:
                return new Vector3(thisObjectPosition.x, movementZone.y + movementZone.height);
            case MovementType.HorizontalFromLeftToRightMovement:
                return new Vector2(movementZone.x, thisObjectPosition.y);
            case MovementType.HorizontalFromRightToLeftMovement:
                return new Vector3(movementZone.x + movementZone.width, thisObjectPosition.y);
            default:
                return new Vector3(0, 0);
        }
    }

    protected Vector3 GetEndPoint()
    {
        Vector3 thisObjectPosition = cachedTransform.localPosition;
        switch (type)
        {
            case MovementType.FloatingMovement:
                return new Vector3(movementZone.x + (movementZone.width * UnityEngine.Random.value), movementZone.y + movementZone.height * UnityEngine.Random.value);
            case MovementType.VerticalFromBottomToTopMovement:
                return new Vector3(thisObjectPosition.x, movementZone.y + movementZone.height);
            case MovementType.VerticalFromTopToBottomMovement:
                return new Vector3(thisObjectPosition.x, movementZone.y);
            case MovementType.HorizontalFromLeftToRightMovement:
                return new Vector3(movementZone.x + movementZone.width, thisObjectPosition.y);
            case MovementType.HorizontalFromRightToLeftMovement:
                return new Vector2(movementZone.x, thisObjectPosition.y);
            default:
                return new Vector3(0, 0);
        }
    }


    /// <summary>
    /// Intentionally empty; pausing here runs through the pause counter and isMoving instead.
    /// </summary>
    public override void SetPauseObject(bool isPaused)
    {
    }

    void OnDrawGizmos()
    {
        // Draws the zone outline at z 0 in world coordinates, while movement uses local positions.
        var zone = movementZone;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(zone.xMax, zone.yMax, 0), new Vector3(zone.xMax, zone.yMin, 0));
        Gizmos.DrawLine(new Vector3(zone.xMax, zone.yMin, 0), new Vector3(zone.xMin, zone.yMin, 0));
        Gizmos.DrawLine(new Vector3(zone.xMin, zone.yMin, 0), new Vector3(zone.xMin, zone.yMax, 0));
        Gizmos.DrawLine(new Vector3(zone.xMin, zone.yMax, 0), new Vector3(zone.xMax, zone.yMax, 0));
    }
}
