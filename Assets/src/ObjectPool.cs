/*
 * Recycles GameObjects by name. PoolObject deactivates an object and files it under its name
 * beneath a container child. GetObjectForType hands one back reactivated, or makes a new empty
 * GameObject with that name. The last ObjectPool to run Awake becomes the static instance. The
 * container is created in Start, so PoolObject must not be called before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {

    public static ObjectPool instance;

    protected GameObject containerObject;

    public Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();

    void Awake() {
        instance = this;
    }

    void Start() {
        containerObject = new GameObject("ObjectPool");
        containerObject.transform.parent = transform;
        // Uses this object's own local position as the container's local offset under it.
        containerObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }

    /// <summary>
    /// New objects are bare GameObjects with no components. They are named so they return to the
    /// right list when pooled.
    /// </summary>
    GameObject CreateNewGameObject(string name) {
        GameObject newObject = new GameObject();
        newObject.name = name;
        return newObject;
    }

    public GameObject GetObjectForType(string objectType) {
        if (pooledObjects.ContainsKey(objectType)) {
            List<GameObject> pool = pooledObjects[objectType];
            if (pool.Count > 0) {
                // Takes the oldest pooled object first. It is reactivated but stays parented under
                // the container.
                GameObject pooledObject = pool[0];
                pooledObjects[objectType].RemoveAt(0);
                pooledObject.SetActive(true);
                return pooledObject;
            }
            return CreateNewGameObject(objectType);
        }
        return CreateNewGameObject(objectType);
    }

    public void PoolObject(GameObject obj) {
        // The list key is the object's current name, so a renamed object lands in a different
        // list.
        if (!pooledObjects.ContainsKey(obj.name))
            pooledObjects.Add(obj.name, new List<GameObject>());

        obj.SetActive(false);
        obj.transform.parent = containerObject.transform;
        pooledObjects[obj.name].Add(obj);
    }
}
