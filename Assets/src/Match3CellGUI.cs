/*
 * Holds the view side of one match-3 board cell: its id, the entity that draws it, the gem
 * currently on it, and whether it takes part in touch tests. SetCustomEntity must be called before
 * SetState, SetPosition or SetScale, because those all go through the cached entity and transform.
 */
using UnityEngine;

public class Match3CellGUI
{
    private int id;

    public Vector3 position;
    public Vector3 scale;

    public Transform transform;
    public CustomEntityComponent customEntity;
    public GameObject go;
    public Transform cashedTransform;

    private Match3GemGUI gem;

    private bool isActive = true;

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    public int GetId()
    {
        return id;
    }

    public void SetId(int newId)
    {
        id = newId;
    }

    public void SetCustomEntity(CustomEntityComponent entity)
    {
        customEntity = entity;
        go = customEntity.gameObject;
        cashedTransform = go.transform;
    }

    public void SetState(string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
    {
        customEntity.SetState(stateName, mode, isPlayFromRandomFrame, playSound);
    }

    public void SetPosition(Vector3 pos)
    {
        // The stored position is what GetPosition and the touch hit test read. Moving the
        // transform directly would leave hit tests using the old spot.
        position = pos;
        cashedTransform.localPosition = position;
    }

    public void SetScale(Vector3 scale)
    {
        this.scale = scale;
        cashedTransform.localScale = scale;
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    public Match3GemGUI GetGem()
    {
        return gem;
    }

    public void SetGem(Match3GemGUI newGem)
    {
        gem = newGem;
    }
}
