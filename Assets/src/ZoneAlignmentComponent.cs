/*
 * Moves a dropped object so it lines up with a drop zone, either along one axis or onto the zone's
 * position. The position is then shifted so a chosen edge or corner meets that point, plus an
 * optional offset and random spread. Settings come from Lua, JSON or SetAlignMode, and
 * SetUpAdditionalVars maps the strings to enums. On every drop, successful or not,
 * ComponentBufferingFunc either aligns the dropped object onto this zone or, in the reversed mode,
 * adds a temporary copy of this component to the zone to move this object. CalculateTargetPosition
 * computes the point, and ProcessAlignment either snaps to it or animates with Move.
 */
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ZoneAlignmentComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// The object being moved; set on each drop and read by CalculateTargetPosition and Move.
    /// </summary>
    private GameObject dragObject; 

    private Vector3 targetPosition = Vector3.zero;
    private Vector3 positionOffset = Vector3.zero;
    private Vector3 positionSpread = Vector3.zero;

    private AlignMode alignMode;
    private ObjectHotspot objectHotspot;

    private int currentOrder;

    /// <summary>
    /// When true, Move destroys this component after finishing. It is set by SetAlignMode and on
    /// the temporary copies.
    /// </summary>
    private bool calledFromLua;

    private bool shouldAnimate = true;
    /// <summary>
    /// Reverses the roles: this component sits on the dragged object and aligns it to the zone it
    /// is dropped on. It also makes SetUpAdditionalVars swap horizontal and vertical.
    /// </summary>
    public bool isAlignObjectOnDropZone = false;

    /// <summary>
    /// Shared by all instances; WaitTillCan waits while it is true, and each finished move clears
    /// it.
    /// </summary>
    public static bool activate = false;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        string alignment = ScenarioParamsConverter.ObjectToString(paramsDictionary["alignMode"]);
        string hotspot = ScenarioParamsConverter.ObjectToString(paramsDictionary["entityHotspot"]);
        shouldAnimate = ScenarioParamsConverter.ObjectToBool(paramsDictionary["shouldAnimate"]);

        if (paramsDictionary.ContainsKey("positionAdd"))
        {
            LuaTable table = paramsDictionary["positionAdd"] as LuaTable;
            positionOffset = new Vector3(ScenarioParamsConverter.ObjectToFloat(table[1]), ScenarioParamsConverter.ObjectToFloat(table[2]), 0.0f);
        }

        if (paramsDictionary.ContainsKey("spread"))
        {
            LuaTable spreadTable = paramsDictionary["spread"] as LuaTable;
            positionSpread = new Vector3(ScenarioParamsConverter.ObjectToFloat(spreadTable[1]), ScenarioParamsConverter.ObjectToFloat(spreadTable[2]), 0.0f);
        }
        
        // Must be set before SetUpAdditionalVars, which reads it to swap the axes.
        if (fileName == "9517")
        {
            isAlignObjectOnDropZone = true;
        }

        SetUpAdditionalVars(alignment, hotspot);
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        ZoneAlignmentComponentSettings vars = ScenarioParamsConverter.ConvertJVars<ZoneAlignmentComponentSettings>(jVars) ?? new ZoneAlignmentComponentSettings();

        string alignment = vars.alignMode;
        string hotspot = vars.entityHotspot;
        shouldAnimate = vars.shouldAnimate;

        positionOffset = ScenarioParamsConverter.ConvertObjectToVector3(vars.positionAdd);

        if (fileName == "9517")
        {
            isAlignObjectOnDropZone = true;
        }

        positionSpread = ScenarioParamsConverter.ConvertObjectToVector3(vars.spread);

        SetUpAdditionalVars(alignment, hotspot);
    }

    /// <summary>
    /// Unrecognized strings and "center" leave the current enum values unchanged.
    /// </summary>
    private void SetUpAdditionalVars(string alignment, string hotspot)
    {
        switch (alignment)
        {
            case "horizontal":
                alignMode = isAlignObjectOnDropZone ? AlignMode.Vertical : AlignMode.Horizontal;
                break;
            case "vertical":
                alignMode = isAlignObjectOnDropZone ? AlignMode.Horizontal : AlignMode.Vertical;
                break;
            case "center":
                break;
        }

        switch (hotspot)
        {
            case "left":
                objectHotspot = ObjectHotspot.Left;
                break;
            case "right":
                objectHotspot = ObjectHotspot.Right;
                break;
            case "top":
                objectHotspot = ObjectHotspot.Top;
                break;
            case "bottom":
                objectHotspot = ObjectHotspot.Bottom;
                break;
            case "lefttop":
                objectHotspot = ObjectHotspot.LeftTop;
                break;
            case "leftbottom":
                objectHotspot = ObjectHotspot.LeftBottom;
                break;
            case "righttop":
                objectHotspot = ObjectHotspot.RightTop;
                break;
            case "rightbottom":
                objectHotspot = ObjectHotspot.RightBottom;
                break;
            case "center":
                break;
        }
    }

    private void Start()
    {
        NotificationCenter.Instance.AddObserver(this, ComponentBufferingFunc, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, ComponentBufferingFunc, NotificationName.ON_SUCCESSFUL_DROP);
    }

    /// <summary>
    /// modeIndex and hotspotIndex are cast straight to the enums, so they follow the enum
    /// declaration order. shouldRemove makes the component remove itself after its next animated
    /// move.
    /// </summary>
    [CalledFromLua]
    public void SetAlignMode(int modeIndex, int hotspotIndex, bool shouldRemove = false)
    {
        calledFromLua = shouldRemove;
        alignMode = (AlignMode)modeIndex;
        objectHotspot = (ObjectHotspot)hotspotIndex;
    }

    /// <summary>
    /// Starts from this object's local position with the dragged object's z. It keeps the dragged
    /// object's x for Horizontal or its y for Vertical, then shifts by half the dragged object's
    /// content size for the hotspot. Example: zone at (100, 50), Left hotspot, content width 40
    /// gives x = 120.
    /// </summary>
    void CalculateTargetPosition()
    {
        targetPosition = transform.localPosition;
        targetPosition.z = dragObject.transform.localPosition.z;

        switch (alignMode)
        {
            case AlignMode.Horizontal:
                targetPosition = new Vector3(dragObject.transform.localPosition.x, targetPosition.y, targetPosition.z);
                break;
            case AlignMode.Vertical:
                targetPosition = new Vector3(targetPosition.x, dragObject.transform.localPosition.y, targetPosition.z);
                break;
            case AlignMode.Center:
                break;
        }

        switch (objectHotspot)
        {
            case ObjectHotspot.Left:
                targetPosition = new Vector3(targetPosition.x + dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y, targetPosition.z);
                break;
            case ObjectHotspot.Right:
                targetPosition = new Vector3(targetPosition.x - dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y, targetPosition.z);
                break;
            case ObjectHotspot.Top:
                targetPosition = new Vector3(targetPosition.x, targetPosition.y - dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.Bottom:
                targetPosition = new Vector3(targetPosition.x, targetPosition.y + dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.LeftTop:
                targetPosition = new Vector3(targetPosition.x + dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y - dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.LeftBottom:
                targetPosition = new Vector3(targetPosition.x + dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y + dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.RightTop:
                targetPosition = new Vector3(targetPosition.x - dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y - dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.RightBottom:
                targetPosition = new Vector3(targetPosition.x - dragObject.GetComponent<EntityComponent>().GetContentSize().x / 2.0f, targetPosition.y + dragObject.GetComponent<EntityComponent>().GetContentSize().y / 2.0f, targetPosition.z);
                break;
            case ObjectHotspot.Center:
                break;
        }

        if (positionOffset != Vector3.zero)
        {
            targetPosition += positionOffset;
        }

        if (positionSpread != Vector3.zero)
        {
            Vector3 randomSpread = positionSpread;
            // Each axis gets its own random draw in [-spread, spread]: spread.x 10 with
            // Random.value 0.25 gives -5. The z component adds positionSpread.z unchanged.
            randomSpread.x = -positionSpread.x + 2.0f * Random.value * positionSpread.x;
            randomSpread.y = -positionSpread.y + 2.0f * Random.value * positionSpread.y;

            targetPosition += randomSpread;
        }
    }

    /// <summary>
    /// In the reversed mode, only the dragged object (n.reciever) acts. It adds a helper to the
    /// zone (n.sender) that carries its offset, mode and hotspot but not its spread. The helper
    /// aligns this object against the zone's position and, through calledFromLua, destroys itself
    /// after animating.
    /// </summary>
    void ComponentBufferingFunc(Notification n)
    {
        if (isAlignObjectOnDropZone)
        {
            if (n.reciever.gameObject != gameObject)
            {
                return;
            }

            ZoneAlignmentComponent zoneAlignment = n.sender.gameObject.AddComponent<ZoneAlignmentComponent>();

            zoneAlignment.positionOffset = positionOffset;

            zoneAlignment.calledFromLua = true;
            zoneAlignment.alignMode = alignMode;
            zoneAlignment.objectHotspot = objectHotspot;
            zoneAlignment.dragObject = n.reciever.gameObject;
            zoneAlignment.CalculateTargetPosition();
            zoneAlignment.ProcessAlignment();
        }
        else
        {
            AlignOnDrop(n);
        }
    }

    /// <summary>
    /// Only the zone (n.sender) reacts. The dragged object's sorting order takes the integer target
    /// z, unless DragComponent reports a custom z for this zone's id.
    /// </summary>
    private void AlignOnDrop(Notification n)
    {
        if (n.sender.gameObject != gameObject)
        {
            return;
        }

        dragObject = n.reciever.gameObject;

        DragComponent dragComponent = dragObject.GetComponent<DragComponent>();

        string entityId = GetComponent<EntityComponent>().entity.id;

        CalculateTargetPosition();

        if (!dragComponent.HasCustomZ(entityId))
        {
            SwfWrapper entityWrapper = dragObject.GetComponentInChildren<SwfWrapper>();
            entityWrapper.SortingOrder = (int) targetPosition.z;
        }

        ProcessAlignment();
    }

    private void ProcessAlignment()
    {
        if (shouldAnimate)
        {
            StartCoroutine(Move());
        }
        else
        {
            dragObject.transform.localPosition = targetPosition;
        }
    }

    /// <summary>
    /// Waits while activate is set, then one more frame, before aligning the notification's object.
    /// </summary>
    IEnumerator WaitTillCan(Notification n)
    {
        while (activate)
        {
            yield return null;
        }

        yield return null;

        ProcessAlignment(n);
    }

    /// <summary>
    /// Works like AlignOnDrop without the sender check; its snap path also clears activate.
    /// </summary>
    private void ProcessAlignment(Notification n)
    {
        dragObject = n.reciever.gameObject;
        DragComponent dragComponent = dragObject.GetComponent<DragComponent>();

        string entityId = GetComponent<EntityComponent>().entity.id;

        CalculateTargetPosition();

        if (!dragComponent.HasCustomZ(entityId))
        {
            SwfWrapper entityWrapper = dragObject.GetComponentInChildren<SwfWrapper>();
            entityWrapper.SortingOrder = (int) targetPosition.z;
        }

        if (shouldAnimate)
        {
            StartCoroutine(Move());
        }
        else
        {
            dragObject.transform.localPosition = targetPosition;
            activate = false;
        }
    }

    /// <summary>
    /// The duration is 0.002 seconds per unit of distance, so 250 units take 0.5 seconds, and a
    /// zero distance skips the loop. The final assignment places the object exactly, because the
    /// last Lerp fraction is below 1.
    /// </summary>
    private IEnumerator Move()
    {
        Vector3 startPosition = dragObject.transform.localPosition;

        float distance = Vector3.Distance(targetPosition, startPosition);
        float time = 0.2f * distance / 100.0f;
        float startTime = Time.time;

        while (Time.time - startTime < time)
        {
            dragObject.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, (Time.time - startTime) / time);
            yield return null;
        }

        dragObject.transform.localPosition = targetPosition;
        activate = false;

        if (calledFromLua)
        {
            Destroy(this);
        }
    }

    protected class ZoneAlignmentComponentSettings
    {
        public string alignMode = string.Empty;
        public string entityHotspot = string.Empty;
        public bool shouldAnimate = true;
        /// <summary>
        /// Converted by ConvertObjectToVector3 into positionOffset and positionSpread.
        /// </summary>
        public List<float> positionAdd;
        public List<float> spread;
    }
}
