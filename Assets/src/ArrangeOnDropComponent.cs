/*
 * Snaps objects dropped on this object's drop zone into slots along one axis and sets their depth
 * so they overlap in order. Start reads the zone rectangle from the sibling DropZoneComponent,
 * collects objects already inside it, and builds the slot centres. Each drop notification sent by
 * this object then moves the dropped object to the nearest slot, sets its other coordinate and its
 * z, records it and rebuilds the slots. Parameters come from a Lua table or from JSON variables,
 * and Start reads arrangeType and isDropZoneArrange, so changing them later does not redo its
 * setup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class ArrangeOnDropComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// Chooses the axis the slots run along: x for horizontal, y for vertical.
    /// </summary>
    public enum arrange { horizontal, vertical };
    public arrange arrangeType;
    public int minZoneSize;
    public List<int> alternativeZoneSize = new List<int>();
    /// <summary>
    /// Offset for the coordinate that is not snapped; with two or more entries horizontal uses
    /// index 1 and vertical index 0, and a single entry serves both.
    /// </summary>
    public List<int> positionAdd = new List<int>();

    /// <summary>
    /// When 1, depth ordering is skipped both for objects found at Start and on drop, so a dropped
    /// object keeps its own z.
    /// </summary>
    public int ignoreZ;
    /// <summary>
    /// Entity ids left out when collecting the objects already inside the zone at Start.
    /// </summary>
    public List<string> objectsToIgnore = new List<string>();

    /// <summary>
    /// 0 for horizontal, 1 for vertical; set by RefreshObjects and used to pick the positionAdd
    /// entry.
    /// </summary>
    private int positionIndex;

    /// <summary>
    /// borders holds the zone's start edge, each object's coordinate in ascending order, then the
    /// end edge; places holds the midpoint of each neighbouring pair, so there is always one more
    /// place than objects.
    /// </summary>
    List<float> borders;
    List<float> places;

    /// <summary>
    /// Local positions of objects in the zone; every handled drop appends one and nothing removes
    /// them.
    /// </summary>
    List<Vector3> objectsOnZone = new List<Vector3>();

    /// <summary>
    /// Set only for two specific scenario file names; it takes the fixed coordinate from the zone
    /// origin with a percentage offset and skips collecting existing objects.
    /// </summary>
    private bool isDropZoneArrange;
    private GameObject card;
    private DropZoneComponent dropZone;
    private Rect zone;
    /// <summary>
    /// Base for the coordinate that is not snapped: the zone corner, or without drop-zone arrange
    /// the zone edge on the slot axis paired with this object's own coordinate on the other axis.
    /// </summary>
    private Vector2 position;
    private float left;
    private float right;
    private float bottom;
    private float top;

    /// <summary>
    /// Shape read from JSON variables; the initial values apply to keys the JSON omits.
    /// </summary>
    protected class ArrangeOnDropComponentSettings
    {
        public arrange arrangeType = arrange.horizontal;
        public int minZoneSize;
        public List<int> alternativeZoneSize;
        public JToken positionAdd;

        public int ignoreZ;
        public List<string> objectsToIgnore = new List<string>();
    }

    /// <summary>
    /// Appends to the list rather than replacing it, converting each Lua table value to int.
    /// </summary>
    private void GetListIntSettings(Dictionary<string, object> paramsDictionary, string paramName, List<int> list)
    {
        if (paramsDictionary.ContainsKey(paramName))
        {
            var luaTable = paramsDictionary[paramName] as LuaInterface.LuaTable;
            list.AddRange(luaTable.Values.Cast<object>().Select(id => ScenarioParamsConverter.ObjectToInt(id)));
        }
    }

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        if (paramsDictionary.ContainsKey("arrangeType"))
        {
            // Any value other than "horizontal" selects vertical.
            this.arrangeType = ScenarioParamsConverter.ObjectToString(paramsDictionary["arrangeType"]) == "horizontal" ? arrange.horizontal : arrange.vertical;
        }

        if (paramsDictionary.ContainsKey("minZoneSize"))
        {
            this.minZoneSize = ScenarioParamsConverter.ObjectToInt(paramsDictionary["minZoneSize"]);
        }

        GetListIntSettings(paramsDictionary, "alternativeZoneSize", this.alternativeZoneSize);
        GetListIntSettings(paramsDictionary, "positionAdd", this.positionAdd);

        if (paramsDictionary.ContainsKey("ignoreZ"))
        {
            ignoreZ = ScenarioParamsConverter.ObjectToInt(paramsDictionary["ignoreZ"]);
        }

        if (paramsDictionary.ContainsKey("objectsToIgnore"))
        {
            var luaTable = paramsDictionary["objectsToIgnore"] as LuaInterface.LuaTable;
            foreach (var id in luaTable.Values)
            {
                objectsToIgnore.Add(ScenarioParamsConverter.ObjectToString(id));
            }
        }

        if (fileName == "19253" || fileName == "20898")
        {
            isDropZoneArrange = true;
        }
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // Unlike the Lua path, the lists here are replaced by the settings' lists rather than
        // appended to.
        var settings = ScenarioParamsConverter.ConvertJVars<ArrangeOnDropComponentSettings>(jVars) ?? new ArrangeOnDropComponentSettings();

        this.arrangeType = settings.arrangeType;
        this.minZoneSize = settings.minZoneSize;
        this.alternativeZoneSize = settings.alternativeZoneSize;
        this.positionAdd = ScenarioParamsConverter.ConvertJTokenToListInt(settings.positionAdd);

        this.ignoreZ = settings.ignoreZ;
        this.objectsToIgnore = settings.objectsToIgnore;

        if (fileName == "19253" || fileName == "20898")
        {
            isDropZoneArrange = true;
        }
    }

    /// <summary>
    /// Rebuilds slot centres from the current objects: a horizontal zone from 0 to 100 with one
    /// object at 40 gives borders [0, 40, 100] and places [20, 70].
    /// </summary>
    private void RefreshObjects()
    {
        borders = new List<float>();
        places = new List<float>();

        float min = 0f;
        float max = 0f;

        if (arrangeType == arrange.horizontal)
        {
            min = left;
            max = right;
            positionIndex = 0;
            // Sorting keeps borders ascending so each midpoint falls between neighbouring objects.
            objectsOnZone.Sort((a, b) => a.x.CompareTo(b.x));
        }
        else if (arrangeType == arrange.vertical)
        {
            min = bottom;
            max = top;
            positionIndex = 1;
            objectsOnZone.Sort((a, b) => a.y.CompareTo(b.y));
        }

        borders.Add(min);
        foreach (Vector3 pos in objectsOnZone)
        {
            switch (arrangeType)
            {
                case arrange.horizontal:
                    borders.Add(pos.x);
                    break;
                case arrange.vertical:
                    borders.Add(pos.y);
                    break;
            }
        }
        borders.Add(max);

        for (int i = 0; i < borders.Count - 1; i++)
        {
            float dif = borders[i + 1] - borders[i];
            float place = borders[i] + dif / 2f;
            places.Add(place);
        }
    }

    /// <summary>
    /// Runs once from Start for objects already lying in the zone; with drop-zone arrange nothing
    /// is collected and the zone starts with a single central slot.
    /// </summary>
    private void SetZoneObjects()
    {
        if (isDropZoneArrange)
        {
            return;
        }
        // Keeps each collected entity with its position so depths can be applied after the scan.
        Dictionary<EntityComponent, Vector3> zorder = new Dictionary<EntityComponent, Vector3>();

        EntityComponent[] entities = card.GetComponentsInChildren<EntityComponent>();
        foreach (EntityComponent ec in entities)
        {
            Entity e = ec.entity;
            Vector3 position = ec.transform.localPosition;

            // Compares the object's local position directly with the zone rectangle; only entities
            // tagged "drag_objects" count.
            if (!e.tags.Contains("drag_objects") ||
                !zone.Contains(position)
                )
            {
                continue;
            }

            if (objectsToIgnore.Contains(ec.entity.id))
            {
                continue;
            }

            zorder.Add(ec, position);
            objectsOnZone.Add(position);
        }

        if (ignoreZ == 1)
        {
            return;
        }

        foreach (var zo in zorder)
        {
            SetZOrder(zo.Key, zo.Value);
        }
    }

    /// <summary>
    /// Vertical gives round(1000 - round(y)), so y 120 gives 880 and higher objects get smaller z;
    /// horizontal gives round((1000 + round(x)) / 100), so x 250 gives 12.5, rounded away from zero
    /// to 13.
    /// </summary>
    private void SetZOrder(EntityComponent entity, Vector3 position)
    {
        if (ignoreZ == 1)
        {
            return;
        }

        float zOrder = 0;
        switch (arrangeType)
        {
            case arrange.vertical:
                zOrder = (float)Math.Round(1000 - Math.Round(position.y, MidpointRounding.AwayFromZero), MidpointRounding.AwayFromZero);
                break;
            case arrange.horizontal:
                zOrder = (float)Math.Round((1000 + Math.Round(position.x, MidpointRounding.AwayFromZero)) / 100.0, MidpointRounding.AwayFromZero);
                break;
        }

        entity.SetZOrder(zOrder);
    }

    /// <summary>
    /// Returns the index of the place nearest pos, keeping the lower index on a tie; after
    /// RefreshObjects there is always at least one place because borders holds both edges.
    /// </summary>
    private int GetPlace(float pos)
    {
        if (places.Count == 1)
        {
            return 0;
        }

        if (places.Count < 1)
        {
            return -1;
        }

        int min = 0;
        float distance = Math.Abs(places[0] - pos);
        for (int i = 1; i < places.Count; i++)
        {
            float newDistance = Math.Abs(places[i] - pos);
            if (newDistance < distance)
            {
                min = i;
                distance = newDistance;
            }
        }

        return min;
    }

    private void OnSuccessfulDrop(Notification n)
    {
        var item = n.reciever.GetComponent<EntityComponent>();

        // Only notifications sent by this object are handled; n.reciever is the dropped object.
        if (this.gameObject != n.sender.gameObject)
        {
            return;
        }

        GameObject ojb = n.reciever.gameObject;
        Vector3 v = ojb.transform.localPosition;

        float x = 0f;
        float y = 0f;
        float z = 0f;
        float add = 0f;

        if (positionAdd.Count > 0)
        {
            // 2 - (1 + positionIndex) is 1 for horizontal and 0 for vertical.
            add = positionAdd.Count > 1 ? positionAdd[2 - (1 + positionIndex)] : positionAdd[0];
        }

        z = v.z;
        switch (arrangeType)
        {
            case arrange.horizontal:
                x = places[GetPlace(v.x)];
                if (isDropZoneArrange)
                {
                    y = position.y;
                    if (add > 0)
                    {
                        // Here add is a percentage of zone height, applied only when positive:
                        // height 200, add 10 and content height 40 give position.y + 20 + 20.
                        y = position.y + zone.height * add / 100f + item.GetContentRect().height / 2.0f;
                    }
                }
                else
                {
                    // Without drop-zone arrange, add is a plain distance.
                    y = position.y + add;
                }

                if (ignoreZ != 1)
                {
                    float zX = x;
                    if (isDropZoneArrange)
                    {
                        zX = v.x;
                    }
                    // Drop-zone arrange orders depth by where the object was released rather than
                    // by its slot; the quotient is not rounded here, so x 250 gives z 12.5.
                    z = (float)(1000 + Math.Round(zX, MidpointRounding.AwayFromZero)) / 100f;
                }
                break;

            case arrange.vertical:
                if (isDropZoneArrange)
                {
                    x = position.x;
                    if (add > 0)
                    {
                        x = position.x + zone.width * add / 100f + item.GetContentRect().width / 2.0f;
                    }
                }
                else
                {
                    x = position.x + add;
                }

                y = places[GetPlace(v.y)];
                if (ignoreZ != 1)
                {
                    float zY = y;
                    if (isDropZoneArrange)
                    {
                        zY = v.y;
                    }
                    // For example y 120 gives z 880, so higher objects sit at smaller z.
                    z = (float)Math.Round(1000 - zY, MidpointRounding.AwayFromZero);
                }
                break;
        }

        item.SetZOrder(z);

        Vector3 newPosition = new Vector3(x, y, z);
        ojb.transform.localPosition = newPosition;

        // Recording the new position and rebuilding splits the slot it landed in, so later drops
        // get slots on either side of it.
        objectsOnZone.Add(newPosition);

        RefreshObjects();
    }

    void Start()
    {
        // The parent is treated as the card whose child entities are scanned in SetZoneObjects.
        card = this.transform.parent.gameObject;
        dropZone = this.GetComponent<DropZoneComponent>();
        zone = dropZone.Zone;
        position = new Vector2(zone.x, zone.y);
        left = position.x;
        right = left + zone.width;
        bottom = position.y;
        top = bottom + zone.height;

        if (!isDropZoneArrange)
        {
            switch (arrangeType)
            {
                case arrange.horizontal:
                    position = new Vector2(zone.x, this.gameObject.transform.localPosition.y);
                    break;
                case arrange.vertical:
                    position = new Vector2(this.gameObject.transform.localPosition.x, zone.y);
                    break;
            }
        }

        // SetZoneObjects has to run first so that RefreshObjects builds places from the objects
        // already present.
        SetZoneObjects();
        RefreshObjects();

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        // Failed drops go to the same handler, so a rejected object is still snapped into a slot.
        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_FAILURE_DROP);
    }
}
