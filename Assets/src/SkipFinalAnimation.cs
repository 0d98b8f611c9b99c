/*
 * Listens for drop and tap result notifications and, when one involves this object and matches the
 * configured skip type, sets the state machine's skipFinalAnimation flag. The skip type is set
 * only from JSON parameters; the Lua setter does nothing. Start registers the four observers, so
 * the flag can be set only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class SkipFinalAnimation : BaseComponent, IScenarioParamsSetter
{
    public enum SkipType
    {
        SkipSuccess,
        SkipFail,
		SkipAll
    }

    protected class SkipFinalAnimationSettings {
        public string skipType = "success";
    }

    private StateMachineComponent stateMachine;
    public StateMachineComponent StateMachine {
        get {
            // Fetched on first use and kept in the backing field for later accesses.
            return stateMachine ?? (stateMachine = GetComponent<StateMachineComponent>());
        }
    }

    public SkipType skipType = SkipType.SkipSuccess;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // A null conversion falls back to default settings, whose skipType string is "success".
        var jsonSettings = ScenarioParamsConverter.ConvertJVars<SkipFinalAnimationSettings>(jVars) ?? new SkipFinalAnimationSettings();

        var skipType = jsonSettings.skipType;
        if (string.IsNullOrEmpty(skipType))
        {
            return;
        }

        switch (skipType)
        {
            case "success":
                this.skipType = SkipType.SkipSuccess;
                break;
            case "fail":
                this.skipType = SkipType.SkipFail;
                break;
            case "all":
                this.skipType = SkipType.SkipAll;
                break;
            // An unrecognised string, such as "none", leaves the current skipType unchanged.
            default:
                break;
        }
    }

    void Start () {
        NotificationCenter.Instance.AddObserver(this, OnDropFail, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnDropSuccess, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnTapSuccess, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnTapFail, NotificationName.ON_WRONG_TAP_ACTION);
    }

    void OnDropSuccess(Notification n) {
        // && binds tighter than ||, so this returns when this object is neither receiver nor
        // sender, or when only failures are skipped.
        if (n.reciever.gameObject != gameObject &&
            n.sender.gameObject != gameObject ||
            skipType == SkipType.SkipFail)
        {
            return;
        }
        MarkSkipped();
    }

    /// <summary>
    /// Mirrors OnDropSuccess: under SkipSuccess, failed drops are ignored.
    /// </summary>
    void OnDropFail(Notification n) {
        if (n.reciever.gameObject != gameObject &&
            n.sender.gameObject != gameObject ||
            skipType == SkipType.SkipSuccess)
        {
            return;
        }
        MarkSkipped();
    }

    void OnTapSuccess(Notification n) {
        // Tap notifications are matched on the receiver only, while drops also accept this object
        // as sender.
        if (n.reciever.gameObject != gameObject ||
            skipType == SkipType.SkipFail)
        {
            return;
        }
        MarkSkipped();
    }

    void OnTapFail(Notification n) {
        if (n.reciever.gameObject != gameObject ||
            skipType == SkipType.SkipSuccess)
        {
            return;
        }
        MarkSkipped();
    }

    private void MarkSkipped()
    {
        StateMachine.skipFinalAnimation = true;
    }
}
