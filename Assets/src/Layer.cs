/*
 * Serializable layer: id, name and type, plus static objects, each with a file id, label, position
 * and order layer.
 */
using System.Collections.Generic;

[System.Serializable]
public class Layer
{
    public string id;
    public uint timestamp;
    public string name;
    public string type;
    public List<StaticObject> staticObjects;
}

[System.Serializable]
public class StaticObject
{
    public string fileId;
    public string label;
    public UnityEngine.Vector3 position;
    public string orderLayer;
}
