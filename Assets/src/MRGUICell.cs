/*
 * Holds one field cell's id, cached position and scale, active flag and gem, plus the entity that
 * draws it.
 */
using Velnezo.StandAloneGames;
using UnityEngine;

public class MRGUICell
{
    int id;
    public Vector3 position;
    public Vector3 scale;
    public Transform transform;
    public CustomEntityComponent customEntity;
    public GameObject go;
    public Transform cashedTransform;
    MRGUIGem gem;
        
    public bool IsActive { get; set; }

    /// <summary>
    /// Cells start active, so collision checks consider them until IsActive is cleared.
    /// </summary>
    public MRGUICell()
    {
        IsActive = true;
    }

    public int GetId()
    {
        return id;
    }

    public void SetId(int newId)
    {
        id = newId;
    }

    /// <summary>
    /// Caches the entity's transform. SetPosition and SetScale only move the object after this
    /// call, and values set earlier are not reapplied here.
    /// </summary>
    public void SetCustomEntity(CustomEntityComponent entity)
    {
        this.customEntity = entity;
        this.go = entity.gameObject;
        cashedTransform = go.transform;
    }

    public void SetState(string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
    {
        this.customEntity.SetState(stateName, mode, isPlayFromRandomFrame, playSound);
    }

    public void SetPosition(Vector3 pos)
    {
        // The position is stored even without a transform, so GetPosition stays valid for a cell
        // with no entity.
        position = pos;
        if(cashedTransform != null)
        {
            this.cashedTransform.localPosition = position;
        }
    }

    public void SetScale(Vector3 scale)
    {
        this.scale = scale;
        if(cashedTransform != null)
        {
            this.cashedTransform.localScale = scale;
        }
    }
                           
    public Vector3 GetPosition()
    {
        return position;
    }

    public MRGUIGem GetGem()
    {
        return gem;
    }

    public void SetGem(MRGUIGem newGem)
    {
        gem = newGem;
    }
}
