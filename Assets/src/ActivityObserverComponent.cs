/*
 * Counts taps reported by the engine and, when the count reaches one of the configured action
 * numbers, swaps the entity's animation labels to the matching entry, plays it and enables touch.
 * SetParamsFromJVars parses the settings and turns the labels array into one string list per
 * action number, paired by index. Start disables touch and subscribes to tap and card-result
 * notifications. Once a label change has happened, card success and fail notifications play the
 * matching animation.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ActivityObserverComponent : BaseComponent, IScenarioParamsSetter
{
    private ActivityObserverComponentSettings vars;
    private EntityComponent entityComponent;
    /// <summary>
    /// One inner list per action number index; its first one or two strings are labels.
    /// </summary>
    private List<List<string>> labels = new List<List<string>>();
    /// <summary>
    /// Counts taps that passed the filters in TapProcess and OnWrongTap.
    /// </summary>
    private int actionsCounter = 0;
    private TouchComponent touchComponent;
    private bool used = false;

    protected class ActivityObserverComponentSettings
    {
        public float releaseTime;
        public bool shouldDropHere = false;
        public List<int> actionNumber = new List<int>();
        public JArray labels = new JArray();
        public bool isOnSuccess = true;
        public bool isAnimationCyclic = true;
    }

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item) {}

    public void SetParamsFromJVars (Newtonsoft.Json.Linq.JObject jVars, string fileName, Entity item) 
    {
        ActivityObserverComponentSettings comSettings = ScenarioParamsConverter.ConvertJVars<ActivityObserverComponentSettings>(jVars) ?? new ActivityObserverComponentSettings();
        vars = comSettings;
        labels = ScenarioParamsConverter.ConvertObjectToDoubleStringList(vars.labels);
    }

    void Start()
    {
        touchComponent = gameObject.GetComponent<TouchComponent>();
        touchComponent.enabled = false;
        entityComponent = GetComponent<EntityComponent>();
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnCardSuccess, NotificationName.ON_CARD_SUCCESS);
        NotificationCenter.Instance.AddObserver(this, OnCardFail, NotificationName.ON_CARD_FAIL);
    }

    /// <summary>
    /// Returns the index of the first action number equal to the counter, or -1. Example:
    /// actionNumber [2, 5] gives 0 on the second counted tap, 1 on the fifth and -1 otherwise.
    /// </summary>
    private int IsActionMatch()
    {
        for (int i = 0; i < vars.actionNumber.Count; i++)
        {
            if (actionsCounter == vars.actionNumber[i]){
                return i;
            }
        }
        return -1;
    }

    private void ChangeLabel(int index)
    {
        // labels must hold an entry for every index of actionNumber that can match.
        List<string> newLabels = labels[index];
        List<List<string>> animationsToChange = new List<List<string>>();
       // With two or more labels the first becomes the onDefault label and the second the idle
       // label; a single label only replaces idle.
       if (newLabels.Count > 1)
        {
            animationsToChange.Add(new List<string> { "Default", "onDefault", "onDefault", newLabels[0] });
            animationsToChange.Add(new List<string> { "Default", "idle", "default", newLabels[1] });
        }
        else {
            animationsToChange.Add(new List<string> { "Default", "idle", "default", newLabels[0] });
        }
        for (int i = 0; i < animationsToChange.Count; i++)
        {
            entityComponent.SetNewAnimationLabel(animationsToChange[i][0], animationsToChange[i][1], animationsToChange[i][2], animationsToChange[i][3]);
        }
        // Plays the first queued action in the Default state: onDefault when two labels were
        // given, idle otherwise.
        entityComponent.PlayTranslateAction(animationsToChange[0][1], animationsToChange[0][0]);
        touchComponent.enabled = true;
        used = true;
    }

    private void TapProcess(Component receiver)
    {
        // With shouldDropHere, taps whose receiver is another object are neither counted nor
        // handled.
        if (vars.shouldDropHere && (receiver.gameObject != gameObject)) { return; }
        actionsCounter++;
        int matchIndex = IsActionMatch();
        if (matchIndex >= 0)
        {
            ChangeLabel(matchIndex);
        }
        else {
            // A non-matching count disables touch again, so touch stays on only right after a
            // matching action.
            touchComponent.enabled = false;
        }
    }

    void OnCardSuccess(Notification n)
    {
        // Card results are ignored until a label change has happened.
        if (used == false) { return; }
        entityComponent.PlayTranslateAction("onCardSuccess", "Success");
    }

    void OnCardFail(Notification n)
    {
        if (used == false) { return; }
        entityComponent.PlayTranslateAction("onCardFail", "Fail");
    }

    void OnRightTap(Notification n)
    {
        TapProcess(n.reciever);
    }

    void OnWrongTap(Notification n)
    {
        // With isOnSuccess only right taps count; otherwise wrong taps count too.
        if (vars.isOnSuccess) { return; }
        TapProcess(n.reciever);
    }
}
