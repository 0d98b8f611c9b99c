/*
 * Sets the object's local z and its child SwfWrapper's sorting order from its local y, so vertical
 * position decides draw order. The value is computed in Start and again whenever a drop or
 * drag-return notification concerns this object.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class OrderByYComponent : BaseComponent, IScenarioParamsSetter
{
    float maxZ = 1000;
    float minZ = 0;
    bool isReverse = false;

    protected class OrderByYComponentSettings
    {
        public float maxZ = 1000;
        public float minZ = 0;
        public bool isReverse = false;
    }

    private int currentOrder = 0;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        minZ = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["minZ"]);
        maxZ = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["maxZ"]);
        isReverse = ScenarioParamsConverter.ObjectToBool(paramsDictionary["isReverse"]);
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        var settings = ScenarioParamsConverter.ConvertJVars<OrderByYComponentSettings>(jVars) ?? new OrderByYComponentSettings();

        minZ = settings.minZ;
        maxZ = settings.maxZ;
        isReverse = settings.isReverse;
    }

    void Start()
    {
        NotificationCenter.Instance.AddObserver(this, OrderByY, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OrderByY, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OrderByY, NotificationName.ON_DRAG_OBJECT_RETURN);

        CalculateOrder();

        SetOrder();
    }

    void OrderByY(Notification n)
    {
        // Uses the receiver when there is one, otherwise the sender, and reacts only when that
        // object is this one.
        Component component = n.reciever ? n.reciever : n.sender;

        if (component.gameObject == gameObject)
        {
            CalculateOrder();
            SetOrder();
        }
    }

    /// <summary>
    /// The same integer drives both the z position and the sorting order.
    /// </summary>
    void SetOrder()
    {
        var swf = GetComponentInChildren<SwfWrapper>();

        var position = transform.localPosition;
        position.z = currentOrder;

        transform.localPosition = position;

        swf.SortingOrder = currentOrder;
    }

    void CalculateOrder()
    {
        // Maps y from a 768-unit span centred on zero onto minZ..maxZ, without clamping. With the
        // defaults, y 0 gives 0.5 and order 500; y 192 gives 0.75, so 750, or 250 when isReverse
        // is set. The int cast truncates toward zero.
        var height = 768f;
        var y = transform.localPosition.y;
        y += height / 2f;

        var range = maxZ - minZ;

        var yRelated = y / height;

        var z = !isReverse ? minZ + yRelated * range : maxZ - yRelated * range;

        currentOrder = (int) z;
    }
}
