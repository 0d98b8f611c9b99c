/*
 * Keeps finished road objects for reuse, in lists keyed by their game-object name.
 * GetObjectForType takes the first stored object of a type, turns it back on and restarts its
 * animation. When none is stored, CreateNewGameObject builds a new one, using GenerateObject and
 * the level factory for every name except "SAND". PoolObject reverses the reuse steps: it disables
 * the object, parks it under a container and files it under its name. Init must run first, because
 * it creates the container and the animation-player list and sets the static Instance.
 */
using Braredex.SWF;
using System.Collections.Generic;
using UnityEngine;

public class BikeObjectPool : MonoBehaviour
{
    public LevelFactory levelFactory;
    /// <summary>
    /// The key is always gameObject.name. CreateNewGameObject sets that name to the requested type,
    /// so PoolObject files an object under the same key that GetObjectForType later looks up.
    /// </summary>
    public Dictionary<string, List<BikeRoadObject>> pooledObjects = new Dictionary<string, List<BikeRoadObject>>();

    protected GameObject containerObject;
    /// <summary>
    /// Holds players only from newly created objects. A reused object is not added again, so reuse
    /// adds no duplicate entries.
    /// </summary>
    List<AnimationPlayer> animationPlayers;

    public static BikeObjectPool Instance { get; set; }

    public void Init(LevelFactory levelFactory)
    {
        containerObject = new GameObject("ObjectPool");
        containerObject.transform.parent = transform;
        // Puts the container at x 5000 and copies y and z from this pool's own local position.
        containerObject.transform.localPosition = new Vector3(5000,transform.localPosition.y, transform.localPosition.z);
        Instance = this;
        this.levelFactory = levelFactory;
        animationPlayers = new List<AnimationPlayer>();
    }

    /// <summary>
    /// create new object if no objects in pool
    /// </summary>
    public BikeRoadObject CreateNewGameObject(string name, string label = "idle", bool needsCollider = true)
    {
        var result = new BikeRoadObject();
        // "SAND" gets no visual. It is a bare GameObject with a trigger BoxCollider2D of default
        // size and a kinematic Rigidbody2D. It has no meshRenderer, customEntity or
        // animatinPlayer, so the null checks during reuse skip those steps. Label and
        // needsCollider are ignored for it.
        if (name != "SAND")
        {
            result = GenerateObject(name, label,0, needsCollider);
            result.gameObject.name = name;
        }
        else
        {
            var go = new GameObject(name);
            result.gameObject = go;
            var collider = go.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;
            Rigidbody2D rb = go.gameObject.AddComponent<Rigidbody2D>();
            rb.isKinematic = true;

            result.collider = collider;
            result.colliderSize = collider.size;
        }
        return result;
    }

    /// <summary>
    /// get object from pool, if there are no objects of such type, create new one
    /// </summary>
    /// <param name="objectType">object name</param>
    /// <param name="needsCollider">whether the object's collider is enabled</param>
    public BikeRoadObject GetObjectForType(string objectType, string label = "idle", bool needsCollider = true)
    {
        // Reuse takes entries first-in, first-out. Index 0 is removed and the rest of the list
        // shifts down.
        if (pooledObjects.ContainsKey(objectType) && pooledObjects[objectType].Count > 0)
        {
            var go = pooledObjects[objectType][0];
            pooledObjects[objectType].RemoveAt(0);
            
            // When needsCollider is false, the collider keeps the disabled state PoolObject gave
            // it.
            if (go.collider != null && needsCollider)
            {
                go.collider.enabled = true;
            }
            if (go.meshRenderer != null)
            {
                go.meshRenderer.enabled = true;
            }
            if(!go.gameObject.activeSelf)
                go.gameObject.SetActive(true);
            // Clears passedBy so a reused object starts out unpassed.
            go.passedBy = false;

            SwitchAnimationPlay(go, true);

            return go;
        }
        else
        {
            var result = CreateNewGameObject(objectType, label, needsCollider);
            // Each link of the chain is checked, because objects without an SWF wrapper have no
            // player to record.
            if (result.customEntity != null &&
                result.customEntity.wrapper != null &&
                result.customEntity.wrapper.swfAnimation != null)
            {
                animationPlayers.Add(result.customEntity.wrapper.swfAnimation);
            }
            return result;
        }       
    }

    public void PauseAllAnimations()
    {
        foreach (var player in animationPlayers)
        {
            // Only pauses players. Each one resumes one at a time, through SwitchAnimationPlay,
            // when its object is taken from the pool.
            player.IsPlaying = false;
        }
    }

    /// <summary>
    /// put used object back to pool
    /// </summary>
    public void PoolObject(BikeRoadObject obj)
    {
        // Keyed by the current object name, so renaming an object after creation files it under a
        // different type.
        if (!pooledObjects.ContainsKey(obj.gameObject.name))
            pooledObjects.Add(obj.gameObject.name, new List<BikeRoadObject>());

        // Requires obj.collider to be set. Both creation paths assign it.
        obj.collider.enabled = false;

        SwitchAnimationPlay(obj, false);

        if (obj.meshRenderer != null)
        {
            obj.meshRenderer.enabled = false;
        }
        // Moving the object under the container takes it out of whatever parent it had, and
        // setting the local position to zero puts it at the container's origin.
        obj.gameObject.transform.parent = containerObject.transform;
        obj.gameObject.transform.localPosition = Vector3.zero;
        pooledObjects[obj.gameObject.name].Add(obj);
    }


    void SwitchAnimationPlay(BikeRoadObject obj, bool isPlaying)
    {
        // Does nothing for an object with no player, or whose player object is inactive.
        if (obj.animatinPlayer != null && obj.animatinPlayer.gameObject.activeSelf)
        {
            obj.animatinPlayer.IsPlaying = isPlaying;
        }
    }

    /// <summary>
    /// Returns null when no levelFactory has been provided through Init or the public field.
    /// </summary>
    public BikeRoadObject GenerateObject(string name, string labelName, int index = 0, bool needsCollider = true)
    {
        if (levelFactory == null)
        {
            return null;
        }
        else
        {
            var result = new BikeRoadObject();

            var anObj = levelFactory.GetObject(name, index);
            // Puts the entity into the labelName state with WrapMode.Loop before its player is
            // recorded.
            anObj.SetState(labelName, WrapMode.Loop, false, true, true);
            result.animatinPlayer = anObj.wrapper.swfAnimation;

            var collider = anObj.gameObject.AddComponent<BoxCollider2D>();
            // The collider size comes from the wrapper's content rect unless
            // GetObjectsColliderSize overrides it for that name.
            collider.size = GetObjectsColliderSize(name, anObj.wrapper.ContentRect);
            collider.isTrigger = true;
            result.collider = collider;
            result.customEntity = anObj;
            result.gameObject = anObj.gameObject;
            result.colliderSize = collider.size;
            // Takes the renderer from the placeholder when one exists, and otherwise from the SWF
            // animation's object.
            result.meshRenderer = anObj.wrapper.placeHolder != null ? anObj.wrapper.placeHolder.gameObject.GetComponent<MeshRenderer>() : anObj.wrapper.swfAnimation.gameObject.GetComponent<MeshRenderer>();
            // An object without a collider gets no Rigidbody2D, and its collider starts disabled.
            if (!needsCollider)
                collider.enabled = false;
            else
            {
                var rb = anObj.gameObject.AddComponent<Rigidbody2D>();
                rb.isKinematic = true;
            }
            return result;
        }

    }

    /// <summary>
    /// Names listed below get fixed sizes whatever the rect. For example, "car_police" gets
    /// 110×175. Any other name keeps the rect's size, so a 90×40 rect gives (90, 40).
    /// </summary>
    private Vector2 GetObjectsColliderSize(string name, Rect contentRect)
    {
        var result = new Vector2(contentRect.width, contentRect.height);
        switch (name)
        {
            case "car":
            case "car_yellow":
            case "car_police":
                result = new Vector2(110, 175);
                break;
            case "oil":
                result = new Vector2(100, 100);
                break;
            case "springboard":
                result = new Vector2(134, 70);
                break;
            case "wagon":
                result = new Vector2(375, 145);
                break;
        }
        return result;
    }
}
