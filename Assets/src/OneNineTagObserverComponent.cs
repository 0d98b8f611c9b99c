/*
 * Changes this object's animation labels once the tags carried by acting entities, accumulated
 * over successive drops and taps, match a configured tag combination. Start builds allowedTags
 * from labels, so SetParamsFromJVars must run first, and caches this object's EntityComponent.
 * After filtering, ChangeLabel counts the entity's allowed tags into collectedTags, MatchTags
 * finds the first labels entry those counts satisfy, and the resulting one or two labels are set
 * and played. VerifyEvents then registers card-event labels. collectedTags is never cleared, so
 * counts build up for the component's lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json.Linq;

public class OneNineTagObserverComponent : BaseComponent, IScenarioParamsSetter {

    /// <summary>
    /// Each entry is [tags, labels]: the tag combination to collect, and one or two label names to
    /// apply when it is met.
    /// </summary>
    public List<List<List<string>>> labels = new List<List<List<string>>>();

    /// <summary>
    /// Each entry is [animation, object] or [animation, object, tag]; the third string limits the
    /// event to entities carrying that tag.
    /// </summary>
    public List<List<string>> events = new List<List<string>>();

    OneNineTagObserverComponentSettings vars;

    List<string> allowedTags = new List<string>();
    /// <summary>
    /// How many times each allowed tag has been seen on acting entities; only ContainsTag adds to
    /// it.
    /// </summary>
    Dictionary<string, int> collectedTags = new Dictionary<string, int>();

    /// <summary>
    /// This object's EntityComponent; the handlers' local variables named entity refer to the
    /// tapped entity instead, but labels are always set through this field.
    /// </summary>
    EntityComponent entity;

    protected class OneNineTagObserverComponentSettings
    {
        public JToken labels;
        public JToken events;
        public bool shouldDropHere;   
        /// <summary>
        /// When true, failed drops and wrong taps are ignored; successful drops and right taps are
        /// handled either way.
        /// </summary>
        public bool isOnSuccess = true;
        public bool isAnimationCyclic = true;
        public string dropZoneId = string.Empty;
        public string tapObjectId = string.Empty;
        public string dragObjectId = string.Empty;
    }

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        // No lua support
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        vars = ScenarioParamsConverter.ConvertJVars<OneNineTagObserverComponentSettings>(jVars) ?? new OneNineTagObserverComponentSettings();
        labels = vars.labels == null ? labels : ScenarioParamsConverter.ConvertObjectToTripleStringList(vars.labels);
        events = vars.events == null ? events : ScenarioParamsConverter.ConvertObjectToDoubleStringList(vars.events);
    }

    /// <summary>
    /// Entries with fewer than two lists are skipped, and a tag already listed is not added again.
    /// </summary>
    private void GetAllowedTags()
    {
        if (labels == null || labels.Count < 1)
        {
            return;
        }

        foreach (var label in labels)
        {
            if (label.Count < 2)
            {
                continue;
            }

            var tags = label[0];
            foreach (var tag in tags)
            {
                if (!allowedTags.Contains(tag))
                {
                    allowedTags.Add(tag);
                }
            }
        }
    }

    private int CountInList(List<string> list, string val)
    {
        var count = 0;
        foreach (var s in list)
        {
            count = s == val ? count + 1 : count;
        }
        return count;
    }

    /// <summary>
    /// Returns the labels of the first satisfied entry, or an empty list. A multi-tag entry needs
    /// each distinct tag collected exactly as often as it is listed: ["a","a","b"] matches a=2, b=1
    /// but not a=3. A single tag only needs to have been seen once or more, and an empty tag list
    /// never matches.
    /// </summary>
    private List<string> MatchTags()
    {
        for (var i = 0; i < labels.Count; i++)
        {
            var label = labels[i][0];

            if (label.Count > 1)
            {
                var dictionaryForFind = new Dictionary<string, int>();

                var allFound = true;

                for (var j = 0; j < label.Count; j++)
                {
                    var val = label[j];
                    // Each distinct tag is checked once; dictionaryForFind only records which tags
                    // have been checked.
                    if (!dictionaryForFind.ContainsKey(val))
                    {
                        dictionaryForFind.Add(val, 1);
                        if(collectedTags.ContainsKey(val)){
                            if (collectedTags[val] != CountInList(label, val))
                            {
                                allFound = false;
                                break;
                            }
                        }
                        else
                        {
                            allFound = false;
                            break;
                        }
                    }
                }

                if (allFound)
                {
                    return labels[i][1];
                }
            }
            else
            {
                if (label.Count > 0 && collectedTags.ContainsKey(label[0]))
                {
                    return labels[i][1];
                }
            }
        }

        return new List<string>();
    }

    private List<string> ContainsTag(List<string> tags)
    {
        // With a single allowed tag, carrying it returns the first entry's labels at once, without
        // touching collectedTags.
        if (allowedTags.Count == 1 && tags.Contains(allowedTags[0]))
        {
            return labels[0][1];
        }

        for (var i = 0; i < allowedTags.Count; i++)
        {
            var allowedTag = allowedTags[i];
            for (var j = 0; j < tags.Count; j++)
            {
                if (allowedTag == tags[j])
                {
                    // Once any allowed tag is found, every allowed tag in the entity's list is
                    // counted, one per occurrence, and matching runs against the updated totals.
                    foreach (var t in tags)
                    {
                        if (allowedTags.Contains(t))
                        {
                            collectedTags[t] = collectedTags.ContainsKey(t) ? collectedTags[t] + 1 : 1;
                        }
                    }
                    return MatchTags();
                }
            }
        }

        // No allowed tag on the entity: nothing is counted and ChangeLabel does nothing.
        return new List<string>();
    }

    private void ChangeLabel(Entity sender, bool drag)
    {
        var tags = sender.tags;

        var tag = ContainsTag(tags);
        var newLabels = new List<List<string>>();

        // Only one or two labels are used: one sets the idle Success label; two set a transition
        // label plus the idle Success label.
        if (tag.Count < 1 || tag.Count > 2)
        {
            return; 
        }
        
        if (tag.Count == 1)
        {

            if (drag)
            {
                newLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", tag[0] });
            }
            else
            {
                newLabels.Add(new List<string> { "Success", "idle", "afterRightTap", tag[0] });
            }
        }
        else if (tag.Count == 2)
        {
            if (drag)
            {
                // A DropZoneComponent on this object puts the drop transition in the Default
                // state; otherwise it goes in Focus.
                if (transform.GetComponent<DropZoneComponent>() != null) {
                    newLabels.Add(new List<string> { "Default", "onSuccessDrop", "onDrop", tag[0] });
                }
                else
                {
                    newLabels.Add(new List<string> { "Focus", "onSuccessDrop", "onDropRightDropZone", tag[0] });
                }

                newLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", tag[1] });
            }
            else
            {
                newLabels.Add(new List<string> { "Default", "onRightTap", "onRightTap", tag[0] });
                newLabels.Add(new List<string> { "Success", "idle", "afterRightTap", tag[1] });
            }
        }

        for (var i = 0; i < newLabels.Count; i++)
        {
            var labelData = newLabels[i];
            entity.SetNewAnimationLabel(labelData[0], labelData[1], labelData[2], labelData[3]);
        }

        // Plays the first entry, which always exists once the count check has passed.
        entity.PlayTranslateAction(newLabels[0][1], newLabels[0][0]);
    }

    private void VerifyEvents(Entity sender, bool drag)
    {
        if(events.Count < 1)
        {
            return;
        }

        var tags = sender.tags;

        var newLabels = new List<List<string>>();

        for (var i = 0; i < events.Count; i++)
        {
            var evnt = events[i];
            // Two-element events always apply; three-element ones apply only when the entity
            // carries the third string as a tag. onCardSuccess and onCardFail set the label under
            // both Fail and Success; other names are ignored.
            if (evnt.Count == 2 || (evnt.Count == 3 && tags.Contains(evnt[2])))
            {
                if (evnt[0] == "onCardSuccess")
                {
                    newLabels.Add(new List<string> { "Success", "onCardSuccess", "onCardSuccess", evnt[1] });
                    newLabels.Add(new List<string> { "Fail", "onCardSuccess", "onCardSuccess", evnt[1] });
                }
                else if (evnt[0] == "onCardFail")
                {
                    newLabels.Add(new List<string> { "Fail", "onCardFail", "onCardFail", evnt[1] });
                    newLabels.Add(new List<string> { "Success", "onCardFail", "onCardFail", evnt[1] });
                }
            } 
        }

        for (var i = 0; i < newLabels.Count; i++)
        {
            var labelData = newLabels[i];
            entity.SetNewAnimationLabel(labelData[0], labelData[1], labelData[2], labelData[3]);
        }
    }

    private void VerifyDrop(Notification n)
    {
        var sender = n.sender.GetComponent<EntityComponent>();
        var reciever = n.reciever.GetComponent<EntityComponent>();

        // With neither id set, every drop is handled. Otherwise dragObjectId must equal the
        // receiver's id, or dropZoneId must equal the sender's id. The receiver's entity always
        // supplies the tags.
        if (!string.IsNullOrEmpty(vars.dragObjectId) || !string.IsNullOrEmpty(vars.dropZoneId))
        {
            if (!string.IsNullOrEmpty(vars.dragObjectId) && vars.dragObjectId == reciever.entity.id)
            {
                ChangeLabel(reciever.entity, true);
                VerifyEvents(reciever.entity, true);
            }
            else if (!string.IsNullOrEmpty(vars.dropZoneId) && vars.dropZoneId == sender.entity.id)
            {
                ChangeLabel(reciever.entity, true);
                VerifyEvents(reciever.entity, true);
            }
        }
        else
        {
            ChangeLabel(reciever.entity, true);
            VerifyEvents(reciever.entity, true);
        }
    }

    void OnSuccessfulDrop(Notification n)
    {
        // shouldDropHere compares the sender with this object for drops and the receiver for taps.
        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        VerifyDrop(n);
    }

    void OnFailureDrop(Notification n)
    {
        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess)
        {
            return;
        }

        VerifyDrop(n);
    }

    void OnWrongTap(Notification n)
    {
        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess)
        {
            return;
        }

        var entity = n.reciever.GetComponent<EntityComponent>();

        // When set, tapObjectId limits taps to the entity with that id.
        if (!string.IsNullOrEmpty(vars.tapObjectId) && entity.entity.id != vars.tapObjectId)
        {
            return;
        }

        ChangeLabel(entity.entity, false);
        VerifyEvents(entity.entity, false);
    }

    void OnRightTap(Notification n)
    {
        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        var entity = n.reciever.GetComponent<EntityComponent>();

        if (!string.IsNullOrEmpty(vars.tapObjectId) && entity.entity.id != vars.tapObjectId)
        {
            return;
        }

        ChangeLabel(entity.entity, false);
        VerifyEvents(entity.entity, false);
    }

    void Start()
    {
        // Runs before the handlers subscribe, so allowedTags is filled before the first
        // notification.
        GetAllowedTags();

        entity = transform.GetComponent<EntityComponent>();

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
    }
}
