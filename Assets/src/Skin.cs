/*
 * Serializable skin: engine type, background layer, zones and interactive object set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Skin
{
    public string id;
    public EngineType engineType;
    public uint timestamp;
    public Layer backgroundLayer;
    public List<Zone> zones;
    public Set set;
}
