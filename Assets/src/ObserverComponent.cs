/*
 * Reacts to drop and tap notifications by counting the actions that pass its filters. On
 * configured action counts, it swaps the animation labels of the EntityComponent on its own
 * GameObject and plays the first new label. Start caches that EntityComponent and subscribes the
 * four handlers; every handler reads vars, so SetParamsFromJVars must have run before the first
 * notification. Each handler filters on isOnSuccess, shouldDropHere and ignoreObjects (and
 * dropZoneId for drops), then ProcessAction bumps actionCounter and IsActionMatch picks a labels
 * index. ChangeLabel chooses labels by the acting entity's tags and stores the matched tag in
 * trueTag, which AddEvent then uses to pick card-event targets.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObserverComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// Indexed by the value IsActionMatch returns; each entry is a list of string lists, read as
    /// [tag, label] pairs, or, when it has a single list, as one label in that list's first string.
    /// </summary>
    public List<List<List<string>>> labels = new List<List<List<string>>>();

    /// <summary>
    /// Each entry holds an animation name at [0][0][0] and, at [1], [tag, object] pairs from which
    /// AddEvent picks a target using trueTag.
    /// </summary>
    public List<List<List<List<string>>>> events = new List<List<List<List<string>>>>();

    public List<int> actionNumber = new List<int>();

    public EntityComponent component;

    /// <summary>
    /// Counts every action that passes a handler's filters, matched or not; it is incremented
    /// before matching, so the first action is 1.
    /// </summary>
    public int actionCounter;

    ObserverComponentSettings vars;

    /// <summary>
    /// Tag matched by the last successful GetSuitableLabel search; it is never cleared, so a later
    /// action with no match leaves the earlier tag for AddEvent.
    /// </summary>
    string trueTag = string.Empty;

    protected class ObserverComponentSettings
    {
        public JToken labels;
        public JToken events;
        public bool shouldDropHere;
        /// <summary>
        /// When set, IsActionMatch ignores actionNumber and alternates between indexes 1 and 2.
        /// </summary>
        public bool repeatedAction;
        public List<int> actionNumber = new List<int>();
        /// <summary>
        /// 1 lets only successful drops and right taps through, 2 only failed drops and wrong taps;
        /// any other value lets all four through.
        /// </summary>
        public int isOnSuccess = 1;
        public bool isAnimationCyclic = true;
        public List<string> ignoreObjects = new List<string>();
        public bool changeText = true;
        public string dropZoneId = string.Empty;
    }

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        // No lua support
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // Missing labels or events in the settings keep the current lists rather than clearing
        // them.
        vars = ScenarioParamsConverter.ConvertJVars<ObserverComponentSettings>(jVars) ?? new ObserverComponentSettings();
        labels = vars.labels == null ? labels : ScenarioParamsConverter.ConvertObjectToTripleStringList(vars.labels);
        events = vars.events == null ? events : ScenarioParamsConverter.ConvertObjectToQuadStringList(vars.events);
        // IsActionMatch reads vars.actionNumber; this public field refers to the same list.
        actionNumber = vars.actionNumber;
    }

    /// <summary>
    /// Returns the label of the first [tag, label] pair whose tag the entity carries and stores
    /// that tag in trueTag; an empty string means no pair matched, which sends ChangeLabel to its
    /// fallback.
    /// </summary>
    private string GetSuitableLabel(List<List<string>> lbls, List<string> tags)
    {
        var label = string.Empty;

        foreach (var l in lbls)
        {
            if (tags.Contains(l[0]))
            {
                trueTag = l[0];

                return l[1];
            }
        }

        return label;
    }

    private void AddEvent()
    {
        if (events.Count < 1)
        {
            return;
        }

        for (var i = 0; i < events.Count; i++)
        {
            var animation = string.Empty;
            var eventName = new List<List<string>>();
            var objectName = string.Empty;

            if (events[i].Count > 0)
            {
                if (events[i][0].Count > 0 && events[i][0][0].Count > 0)
                {
                    animation = events[i][0][0][0];
                }

                // Expects a second element in each event entry. With several pairs and a known
                // trueTag, the pair tagged trueTag wins; if none carries it, objectName stays
                // empty.
                var evs = events[i][1];

                if (evs.Count > 1 && !string.IsNullOrEmpty(trueTag))
                {
                    foreach (var ev in evs)
                    {
                        if (ev[0] == trueTag)
                        {
                            objectName = ev[1];

                            break;
                        }
                    }
                }
                else
                {
                    // With a single pair or no recorded tag, the first string of the first pair is
                    // taken.
                    objectName = evs[0][0];
                }
            }

            // A card event is registered under both the Success and Fail states; any other
            // animation name adds nothing for this entry.
            if (animation == "onCardSuccess")
            {
                eventName.Add(new List<string> { "Success", "onCardSuccess", "onCardSuccess", objectName });
                eventName.Add(new List<string> { "Fail", "onCardSuccess", "onCardSuccess", objectName });
            }
            else if (animation == "onCardFail")
            {
                eventName.Add(new List<string> { "Success", "onCardFail", "onCardFail", objectName });
                eventName.Add(new List<string> { "Fail", "onCardFail", "onCardFail", objectName });
            }

            for (var j = 0; j < eventName.Count; j++)
            {
                component.SetNewAnimationLabel(eventName[j][0], eventName[j][1], eventName[j][2], eventName[j][3]);
            }
        }
    }

    private void ChangeLabel(Entity entity, bool drop, int index)
    {
        if (labels.Count <= 0)
        {
            return;
        }

        var tag = entity.text;
        var newLabel = string.Empty;
        var newLabels = new List<List<string>>();

        var dropZoneComponent = component.GetComponent<DropZoneComponent>();

        // An index past the end falls back to the first set; with two sets, IsActionMatch
        // returning 2 uses labels[0].
        var lbls = index > labels.Count - 1 ? labels[0] : labels[index];

        if (lbls.Count > 1)
        {
            newLabel = GetSuitableLabel(lbls, entity.tags);
        }
        else
        {
            // A single-entry set needs no tag match: its first string is the label.
            newLabel = lbls[0][0];
        }

        if (string.IsNullOrEmpty(newLabel))
        {
            // Fallback when no tag matched: all strings are flattened and the first two become the
            // transition and idle labels, so at least two strings are needed. For
            // [["cat","A"],["dog","B"]] that gives "cat", then "A".
            var labelsList = lbls.SelectMany(n => n).ToList();

            if (drop)
            {
                if (dropZoneComponent)
                {
                    // With a DropZoneComponent on this object, the drop transition is set in the
                    // Default state; otherwise it is set in Focus.
                    newLabels.Add(new List<string> { "Default", "onSuccessDrop", "onDrop", labelsList[0] });
                }
                else
                {
                    newLabels.Add(new List<string> { "Focus", "onSuccessDrop", "onDropRightDropZone", labelsList[0] }); 
                }

                newLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", labelsList[1] });
            }
            else
            {
                newLabels.Add(new List<string> { "Default", "onRightTap", "onRightTap", labelsList[0] });
                newLabels.Add(new List<string> { "Success", "idle", "afterRightTap", labelsList[1] });
            }
        }
        else
        {
            if (drop)
            {
                // A cyclic animation replaces only the idle Success label; otherwise only the
                // one-shot transition label is set.
                if (vars.isAnimationCyclic)
                {
                    newLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", newLabel });
                }
                else if (dropZoneComponent != null)
                {
                    newLabels.Add(new List<string> { "Default", "onSuccessDrop", "onDrop", newLabel });
                }
                else
                {
                    newLabels.Add(new List<string> { "Focus", "onSuccessDrop", "onDropRightDropZone", newLabel });
                }
            }
            else
            {
                if (vars.isAnimationCyclic)
                {
                    newLabels.Add(new List<string> { "Success", "idle", "afterRightTap", newLabel });
                }
                else
                {
                    newLabels.Add(new List<string> { "Default", "onRightTap", "onRightTap", newLabel });
                }
            }
        }

        for (var i = 0; i < newLabels.Count; i++)
        {
            component.SetNewAnimationLabel(newLabels[i][0], newLabels[i][1], newLabels[i][2], newLabels[i][3]);
        }

        // Plays the first entry added, using its action name and state; every branch above adds at
        // least one entry.
        component.PlayTranslateAction(newLabels[0][1], newLabels[0][0]);
    }

    /// <summary>
    /// Returns the labels index for the current actionCounter, or -1 to skip. With repeatedAction,
    /// counter 1 gives 1, 2 gives 2, 3 gives 1 and so on. Otherwise it returns the position of the
    /// first actionNumber entry equal to the counter, so [3, 5] maps the third action to 0 and the
    /// fifth to 1.
    /// </summary>
    private int IsActionMatch()
    {
        if (vars.repeatedAction)
        {
            return 2 - actionCounter % 2;
        }

        for (var i = 0; i < vars.actionNumber.Count; i++)
        {
            if (actionCounter == vars.actionNumber[i])
            {
                return i;
            }
        }

        return -1;
    }

    private void ProcessAction(Entity entity, bool drop)
    {
        // Counted before matching, so unmatched actions still advance the count.
        actionCounter++;

        var action = IsActionMatch();

        if (action >= 0)
        {
            ChangeLabel(entity, drop, action);
            // Runs after ChangeLabel because it reads the trueTag that ChangeLabel has just set.
            AddEvent();
        }
    }

    void OnSuccessfulDrop(Notification n)
    {
        if (vars.isOnSuccess == 2)
        {
            return;
        }

        // For drops, shouldDropHere, ignoreObjects and dropZoneId are all checked against the
        // sender, while the receiver's entity supplies the tags for labelling.
        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        var comp = n.sender.GetComponent<EntityComponent>();

        if (!comp || vars.ignoreObjects.Contains(comp.entity.id))
        {
            return;
        }

        if (!string.IsNullOrEmpty(vars.dropZoneId) && comp.entity.id != vars.dropZoneId)
        {
            return;
        }

        ProcessAction(n.reciever.GetComponent<EntityComponent>().entity, true);
    }

    void OnFailureDrop(Notification n)
    {
        // Same filters as OnSuccessfulDrop, but the gate is closed when isOnSuccess is 1 instead
        // of 2.
        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess == 1)
        {
            return;
        }

        var comp = n.sender.GetComponent<EntityComponent>();

        if (!comp || vars.ignoreObjects.Contains(comp.entity.id))
        {
            return;
        }

        if (!string.IsNullOrEmpty(vars.dropZoneId) && comp.entity.id != vars.dropZoneId)
        {
            return;
        }

        ProcessAction(n.reciever.GetComponent<EntityComponent>().entity, true);
    }

    void OnWrongTap(Notification n)
    {
        // Taps check shouldDropHere and ignoreObjects against the receiver, which is also the
        // entity passed on.
        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess == 1)
        {
            return;
        }

        var comp = n.reciever.GetComponent<EntityComponent>();

        if (!comp || vars.ignoreObjects.Contains(comp.entity.id))
        {
            return;
        }

        ProcessAction(comp.entity, false);
    }

    void OnRightTap(Notification n)
    {
        if (vars.isOnSuccess == 2)
        {
            return;
        }

        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        var comp = n.reciever.GetComponent<EntityComponent>();

        if (!comp || vars.ignoreObjects.Contains(comp.entity.id))
        {
            return;
        }

        ProcessAction(comp.entity, false);
    }

    void Start()
    {
        // Cached for every label change, so this GameObject is expected to carry an
        // EntityComponent.
        component = gameObject.GetComponent<EntityComponent>();

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
    }
}
