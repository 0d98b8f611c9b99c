/*
 * Moves a point in a straight line from a start to an end at a set speed, advancing one frame per
 * Move call. The position is tracked even when isEmpty is true, but it is written to the transform
 * only when isEmpty is false. In that case SetGameObject must come first, because SetMovePoints
 * and Move use cashedTransform. Move returns true once the end is reached.
 */
using UnityEngine;

public class PlatformBlock
{
    private GameObject go;

    private float speed;
    private float coef;

    public float width;
    public float height;
    private float totalDistance;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 currentPosition;

    public Transform cashedTransform;
    public CustomEntityComponent customEntity;

    private GameObject boost;

    public bool isEmpty = true;

    public void SetGameObject(GameObject obj)
    {
        go = obj;
        cashedTransform = go.transform;
        customEntity = go.GetComponent<CustomEntityComponent>();
    }

    public GameObject GetGameObject()
    {
        return go;
    }

    private void Start ()
	{
	}

    public void SetBoost(GameObject obj)
    {
        boost = obj;
    }

    public GameObject GetBoost()
    {
        return boost;
    }

    public Vector3 GetPosition()
    {
        return currentPosition;
    }

    public void SetSpeed(float nSpeed)
    {
        speed = nSpeed;
    }

    public void SetMovePoints(Vector3 start, Vector3 end)
    {
        startPosition = start;
        endPosition = end;

        if (!isEmpty)
        {
            cashedTransform.localPosition = start;
        }


        coef = 0;
        currentPosition = startPosition;

        // Uses only x and y, so z never affects progress. If the start and end share x and y, this
        // is 0, and a positive speed then yields an infinite coef that clamps to 1 and finishes on
        // the first Move.
        totalDistance = Vector2.Distance(startPosition, endPosition);

        if (!isEmpty)
        {
            cashedTransform.localPosition = currentPosition;
        }
    }

    public bool Move()
    {
        // Measures the distance already covered from the start and adds this frame's step. For
        // example, from (0,0) to (100,0) at speed 50 with a frame time of 0.5, the first call
        // gives a distance of 25 and a coef of 0.25.
        float distance = Vector2.Distance(startPosition, currentPosition) + Time.deltaTime * speed;

        coef = distance / totalDistance;

        if (coef > 1)
        {
            coef = 1;
        }

        currentPosition = Vector3.Lerp(startPosition, endPosition, coef);

        if (!isEmpty)
            SetPosition(currentPosition);

        if (coef >= 1)
        {
            OnMoveDone ();
            return true;
        }

        return false;
    }

    private void OnMoveDone ()
    {
    }

    private void SetPosition (Vector3 position)
    {
        // Only x and y follow the path; the transform keeps its own z.
        cashedTransform.localPosition = new Vector3(position.x, position.y, cashedTransform.localPosition.z);
    }
}
