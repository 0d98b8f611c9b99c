/*
 * Shows a running count that pops up as animated text each time a matching drop or tap happens.
 * Start skips all setup, subscriptions included, when no MeshRenderer is found among the children.
 * Each handler filters the event through IsEnabledObject and IsRelatedObject, then VerifyText
 * updates the count and SetText renders it and restarts a grow-then-fade animation. Settings come
 * from Lua or from JSON variables.
 */
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class CounterComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// Shape read from JSON variables; the initial values apply to keys the JSON omits.
    /// </summary>
    protected class CounterComponentSettings
    {
        public bool isOnSuccess = false;
        public int initialNumber = 0;
        public bool incrementText = false;
        public bool positiveOperation = true;
        public float textScale = 1.0f;
        public string relatedObjectId = string.Empty;
        public List<string> enabledIds = new List<string>();
    }

    private int initialNumber;
    /// <summary>
    /// When true, failed drops and wrong taps are ignored, and only successful drops and right taps
    /// change the count.
    /// </summary>
    private bool isOnSuccess;
    private bool incrementText = false;
    /// <summary>
    /// Scale set on x and y in Start; the Lua path halves the given value and the JSON path does
    /// not, so 2 becomes 1 from Lua and stays 2 from JSON.
    /// </summary>
    private float textScale = 1f;

    private bool positiveOperation = true;

    /// <summary>
    /// Zero scale: each animation starts and ends with the text collapsed, so it is only visible
    /// while it animates.
    /// </summary>
    Vector3 startScale = Vector3.zero;
    Vector3 targetScale;
    Vector3 midScale;
    Color startColor;
    Color targetColor;

    /// <summary>
    /// Seconds for the grow phase and the fade phase.
    /// </summary>
    float firstActionTime = 0.5f;
    float secondActionTime = 0.2f;

    MeshRenderer spriteRenderer;
    FileObject textSettings;

    /// <summary>
    /// An empty relatedObjectId or an empty enabledIds list disables that filter.
    /// </summary>
    string relatedObjectId = string.Empty;
    List<string> enabledIds = new List<string>();

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        if (paramsDictionary.ContainsKey("isOnSuccess"))
        {
            this.isOnSuccess = ScenarioParamsConverter.ObjectToBool(paramsDictionary["isOnSuccess"]);
        }
        if (paramsDictionary.ContainsKey("positiveOperation"))
        {
            positiveOperation = ScenarioParamsConverter.ObjectToBool(paramsDictionary["positiveOperation"]);
        }
        if (paramsDictionary.ContainsKey("initialNumber"))
        {
            this.initialNumber = ScenarioParamsConverter.ObjectToInt(paramsDictionary["initialNumber"]);
        }
        if (paramsDictionary.ContainsKey("incrementText"))
        {
            this.incrementText = ScenarioParamsConverter.ObjectToBool(paramsDictionary["incrementText"]);
        }
        if (paramsDictionary.ContainsKey("textScale"))
        {
            this.textScale = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["textScale"]) / 2f;
        }
        if (paramsDictionary.ContainsKey("relatedObjectId"))
        {
            this.relatedObjectId = ScenarioParamsConverter.ObjectToString(paramsDictionary["relatedObjectId"]);
        }
        if (paramsDictionary.ContainsKey("enabledIds"))
        {
            var luaTable = paramsDictionary["enabledIds"] as LuaTable;
            foreach (var id in luaTable.Values)
            {
                enabledIds.Add(ScenarioParamsConverter.ObjectToString(id));
            }
        }
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        var settings = ScenarioParamsConverter.ConvertJVars<CounterComponentSettings>(jVars) ?? new CounterComponentSettings();

        this.isOnSuccess = settings.isOnSuccess;
        this.positiveOperation = settings.positiveOperation;
        this.initialNumber = settings.initialNumber;
        this.incrementText = settings.incrementText;
        this.textScale = settings.textScale;
        this.relatedObjectId = settings.relatedObjectId;
        this.enabledIds = settings.enabledIds;
    }

    public void Start()
    {
        spriteRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
        if (spriteRenderer == null)
        {
            return;
        }

        textSettings = new FileObject();

        // targetScale is the configured size and midScale at 75% is where the first phase stops:
        // textScale 1 gives 0.75.
        this.transform.localScale = new Vector3(textScale, textScale, transform.localScale.z);
        targetScale = this.transform.localScale;
        midScale = targetScale * 0.75f;

        startColor = spriteRenderer.material.color;
        // Same colour with zero alpha, the end point of the fade.
        targetColor = new Color(startColor.r, startColor.g, startColor.b, 0f); ;

        spriteRenderer.sortingLayerName = "Interactive";

        SetDefaultSettings(textSettings);

        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
    }

    private void SetDefaultSettings(FileObject textSettings)
    {
        textSettings.fontName = "DRAguSans-Bold";
        textSettings.fontColor = "#ffd600";
        textSettings.fontSize = 500;
        textSettings.strokeColor = "#e8770e";
        textSettings.strokeSize = 10;
        textSettings.strokeOpacity = 100;
    }

    /// <summary>
    /// Renders the text into a 125 by 125 texture; stopping coroutines first cancels an animation
    /// in progress, so a quick second update restarts from zero scale.
    /// </summary>
    private void SetText(string text)
    {
        Texture2D t = TextToTexture2D.Instance.GetTextTexture(text, new Vector2(125f, 125f), textSettings);

        this.spriteRenderer.material.mainTexture = t;

        StopAllCoroutines();

        spriteRenderer.material.color = startColor;
        transform.localScale = startScale;
        StartCoroutine(ScaleText());
    }

    /// <summary>
    /// Phase one scales from zero to midScale over firstActionTime and then starts ContinueScale;
    /// the loop ends by time, so the last frame may stop just short of midScale.
    /// </summary>
    private IEnumerator ScaleText()
    {
        float startTime = Time.time;

        while (Time.time - startTime <= firstActionTime)
        {
            transform.localScale = Vector3.Lerp(startScale, midScale, (Time.time - startTime) / firstActionTime);
            yield return null;
        }
        StartCoroutine(ContinueScale());
    }

    /// <summary>
    /// Phase two grows to targetScale over secondActionTime while fading alpha to 0, then restores
    /// the colour and collapses the scale to zero so the text vanishes.
    /// </summary>
    private IEnumerator ContinueScale()
    {
        float startTime = Time.time;
        while (Time.time - startTime <= secondActionTime)
        {
            transform.localScale = Vector3.Lerp(midScale, targetScale, (Time.time - startTime) / secondActionTime);
            spriteRenderer.material.color = Color.Lerp(startColor, targetColor, (Time.time - startTime) / secondActionTime);
            yield return null;
        }
        spriteRenderer.material.color = startColor;
        transform.localScale = startScale;
    }

    /// <summary>
    /// Without incrementText the count moves by 1; with it, the given object's text is added or
    /// subtracted: count 3 with text "4" gives 7, or -1 when positiveOperation is false. Empty text
    /// counts as 0, and non-numeric text makes int.Parse throw.
    /// </summary>
    private void VerifyText(GameObject sender)
    {
        if (!incrementText)
        {
            if (positiveOperation)
            {
                initialNumber++;
            }
            else
            {
                initialNumber--;
            }
        }
        else
        {
            Entity sendItem = sender.GetComponent<EntityComponent>().entity;
            int sendItemValue = string.IsNullOrEmpty(sendItem.text) ? 0 : int.Parse(sendItem.text);

            if (positiveOperation)
            {
                initialNumber += sendItemValue;
            }
            else
            {
                initialNumber -= sendItemValue;
            }
        }
        SetText(initialNumber.ToString());
    }

    /// <summary>
    /// Drop handlers pass the drop's sender and tap handlers pass the tapped object.
    /// </summary>
    private bool IsRelatedObject(GameObject sender)
    {
        var ec = sender.GetComponent<EntityComponent>();
        if (string.IsNullOrEmpty(this.relatedObjectId) || this.relatedObjectId == ec.entity.id)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the id of the dropped or tapped object.
    /// </summary>
    private bool IsEnabledObject(GameObject sender)
    {
        var ec = sender.GetComponent<EntityComponent>();
        if (this.enabledIds.Count == 0 || this.enabledIds.Contains(ec.entity.id))
        {
            return true;
        }

        return false;
    }

    private void OnFailureDrop(Notification n)
    {
        if (!this.IsEnabledObject(n.reciever.gameObject))
        {
            return;
        }
        
        // Failed drops count only when isOnSuccess is false.
        if (isOnSuccess || !this.IsRelatedObject(n.sender.gameObject))
        {
            return;
        }
        VerifyText(n.reciever.gameObject);
    }

    private void OnSuccessfulDrop(Notification n)
    {
        if (!this.IsEnabledObject(n.reciever.gameObject))
        {
            return;
        }

        // Successful drops count whatever isOnSuccess is.
        if (!this.IsRelatedObject(n.sender.gameObject))
        {
            return;
        }
        VerifyText(n.reciever.gameObject);
    }

    private void OnRightTap(Notification n)
    {
        if (!this.IsEnabledObject(n.reciever.gameObject))
        {
            return;
        }
        // For taps the related check uses the tapped object itself.
        if (!this.IsRelatedObject(n.reciever.gameObject))
        {
            return;
        }
        VerifyText(n.reciever.gameObject);
    }

    private void OnWrongTap(Notification n)
    {
        if (!this.IsEnabledObject(n.reciever.gameObject))
        {
            return;
        }
        // Wrong taps count only when isOnSuccess is false.
        if (isOnSuccess || !this.IsRelatedObject(n.reciever.gameObject))
        {
            return;
        }
        VerifyText(n.reciever.gameObject);
    }
}
