/*
 * Gives touchable objects a focus effect: touching or starting a drag eases the scale up to
 * maxScale, and stopping a drag eases it back to one, each over time seconds. Every handler stops
 * running coroutines before starting ScaleTo, so only one tween runs at a time and each starts
 * from the current scale. A successful drop onto this object restores the scale and disables the
 * component.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnFocusComponent : BaseComponent, IScenarioParamsSetter
{
    public Vector3 maxScale = Vector3.one * 1.3f;
    public float time = 0.2f;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        // Both the scale and time keys must be present; indexing a missing key throws.
        maxScale = Vector3.one * ScenarioParamsConverter.ObjectToFloat(paramsDictionary["scale"]);
        time = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["time"]);
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        var onFocusComponentSettings = ScenarioParamsConverter.ConvertJVars<OnFocusComponentSettings>(jVars) ?? new OnFocusComponentSettings();

        maxScale = Vector3.one * onFocusComponentSettings.scale;
        time = onFocusComponentSettings.time;
    }

    void Start()
    {
        var touchComponent = GetComponent<TouchComponent>();

        // Without a TouchComponent, the component disables itself and never subscribes.
        if(!touchComponent)
        {
            enabled = false;
            return;
        }

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnStopDrag, NotificationName.ON_DRAG_OBJECT_STOP_DRAG);
        NotificationCenter.Instance.AddObserver(this, OnTouch, NotificationName.ON_DRAG_OBJECT_START_DRAG);
        NotificationCenter.Instance.AddObserver(this, OnTouch, NotificationName.ON_TAP);
    }

    void OnSuccessfulDrop(Notification notification)
    {
        if (notification.reciever.gameObject != gameObject)
        {
            return;
        }

        StopAllCoroutines();

        // StartCoroutine cannot run on an inactive object, so the reset is skipped in that case.
        if (gameObject.activeSelf)
        {
            StartCoroutine(ScaleTo(Vector3.one));
        }

        // Disabling the component does not stop the coroutine just started, so the scale still
        // returns to one.
        enabled = false;
    }

    public void OnTouch(Notification notification)
    {
        if (notification.sender.gameObject != gameObject)
        {
            return;
        }

        StopAllCoroutines();

        StartCoroutine(ScaleTo(maxScale));
    }

    void OnStopDrag(Notification notification)
    {
        if (notification.sender.gameObject != gameObject)
        {
            return;
        }

        StopAllCoroutines();

        StartCoroutine(ScaleTo(Vector3.one));
    }

    IEnumerator ScaleTo(Vector3 targetScale)
    {
        // Waits one frame before reading the start scale. With time 0.2, the scale is halfway
        // after 0.1 s, and the assignment after the loop snaps it to the exact target.
        yield return null;

        var startTime = Time.time;
        var startScale = transform.localScale;

        while (Time.time - startTime <= time)
        {
            transform.localScale = Vector3.Lerp(startScale, targetScale, (Time.time - startTime) / time);

            yield return null;
        }

        transform.localScale = targetScale;
    }

    protected class OnFocusComponentSettings
    {
        public float scale = 1.3f;
        public float time = 0.2f;
    }
}
