/*
 * Rewrites this object's displayed text when drops or taps are reported, either to a fixed custom
 * string or to a running number. Parameters come from Lua or JSON. Start registers four handlers
 * that filter by outcome and, when shouldInteractHere is on, by target object, and then call
 * VerifyText. VerifyText parses its own text and the other entity's text as integers and adds or
 * subtracts them; a subtraction that would go below zero is skipped.
 */
using System.Collections.Generic;
using LuaInterface;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class TextChangeComponent : BaseComponent, IScenarioParamsSetter
{
    private bool ignoreUsage;
    private bool shouldInteractHere;
    private bool simpleIncrementation;

    private bool useCustomText;

    private string customText;

    private bool isOnSuccess = true;
    private bool positiveOperation = true;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        // All five keys must be present, because the Dictionary indexer throws when a key is
        // missing. customText is optional, and when present it switches to fixed text even if the
        // text is empty.
        isOnSuccess = ScenarioParamsConverter.ObjectToBool(paramsDictionary["isOnSuccess"]);
        ignoreUsage = ScenarioParamsConverter.ObjectToBool(paramsDictionary["ignoreUsage"]);
        shouldInteractHere = ScenarioParamsConverter.ObjectToBool(paramsDictionary["shouldInteractHere"]);
        positiveOperation = ScenarioParamsConverter.ObjectToBool(paramsDictionary["positiveOperation"]);
        simpleIncrementation = ScenarioParamsConverter.ObjectToBool(paramsDictionary["simpleIncrementation"]);

        if (paramsDictionary.ContainsKey("customText"))
        {
            useCustomText = true;
            customText = ScenarioParamsConverter.ObjectToString(paramsDictionary["customText"]);
        }
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        TextChangeComponentSettings vars = ScenarioParamsConverter.ConvertJVars<TextChangeComponentSettings>(jVars) ?? new TextChangeComponentSettings();

        isOnSuccess = vars.isOnSuccess;
        ignoreUsage = vars.ignoreUsage;
        shouldInteractHere = vars.shouldInteractHere;
        positiveOperation = vars.positiveOperation;
        simpleIncrementation = vars.simpleIncrementation;

        // An empty customText keeps the numeric mode.
        if (string.IsNullOrEmpty(vars.customText))
        {
            return;
        }

        useCustomText = true;
        customText = vars.customText;
    }

    private void Start()
    {
        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
    }

    /// <summary>
    /// sender is the object whose entity text is the operand; the handlers pass n.reciever.
    /// Example: with own text "7" and sender text "3", addition gives "10" and subtraction gives
    /// "4". With own text "2", subtracting 3 is skipped and "2" stays. simpleIncrementation uses 1
    /// instead of the sender's text.
    /// </summary>
    private void VerifyText(GameObject sender)
    {
        SwfWrapper entityWrapper = GetComponent<SwfWrapper>();

        string newText;

        if (useCustomText)
        {
            newText = customText;
        }
        else
        {
            int intEntityText;
            ParseIntFromString(entityWrapper.text, out intEntityText);

            int intSenderText;

            if (simpleIncrementation)
            {
                intSenderText = 1;
            }
            else
            {
                Entity senderEntity = sender.GetComponent<EntityComponent>().entity;
                ParseIntFromString(senderEntity.text, out intSenderText);
            }

            if (positiveOperation)
            {
                intEntityText += intSenderText;
            }
            else if (intEntityText - intSenderText >= 0)
            {
                intEntityText -= intSenderText;
            }

            newText = intEntityText.ToString();
        }

        entityWrapper.SetText(newText);
    }

    /// <summary>
    /// Null, empty or non-integer text gives 0.
    /// </summary>
    private void ParseIntFromString(string text, out int intSenderText)
    {
        if (string.IsNullOrEmpty(text) || !int.TryParse(text, out intSenderText))
        {
            intSenderText = 0;
        }
    }

    /// <summary>
    /// Failure drops act when the component is set for failures or ignoreUsage is on. With
    /// shouldInteractHere, this object must be the drop zone, n.sender.
    /// </summary>
    private void OnFailureDrop(Notification n)
    {
        if (shouldInteractHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        if (!isOnSuccess || ignoreUsage)
        {
            VerifyText(n.reciever.gameObject);
        }
    }

    private void OnSuccessfulDrop(Notification n)
    {
        if (shouldInteractHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        if (isOnSuccess || ignoreUsage)
        {
            VerifyText(n.reciever.gameObject);
        }
    }

    /// <summary>
    /// Taps compare n.reciever, the tapped object, with this object instead of n.sender.
    /// </summary>
    private void OnRightTap(Notification n)
    {
        if (shouldInteractHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        if (isOnSuccess || ignoreUsage)
        {
            VerifyText(n.reciever.gameObject);
        }
    }

    private void OnWrongTap(Notification n)
    {
        if (shouldInteractHere && n.reciever.gameObject != gameObject)
        {
            return;
        }
        
        if (!isOnSuccess || ignoreUsage)
        {
            VerifyText(n.reciever.gameObject);
        }
    }

    protected class TextChangeComponentSettings
    {
        public bool ignoreUsage;
        public bool shouldInteractHere;
        public bool simpleIncrementation;
        public bool isOnSuccess = true;
        public bool positiveOperation = true;
        public string customText = string.Empty;
    }
}
