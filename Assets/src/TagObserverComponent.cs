/*
 * Switches this entity's animation labels when drops and taps are reported through
 * NotificationCenter, choosing the labels from the tags of the entity that was dropped or tapped.
 * SetParamsFromJVars fills the settings and the labels and events tables. Start then derives
 * allowedTags from labels and registers four handlers. Each handler filters the notification by
 * outcome, target object and ids, then starts ProcessSwitch, which after a delay runs ChangeLabel
 * and then VerifyEvents. ChangeLabel passes the sender's tags to ContainsTag, which updates the
 * collectedTags counts kept across events, and then to MatchTags, which picks the first labels
 * entry whose tag counts fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KopiLua;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class TagObserverComponent : BaseComponent, IScenarioParamsSetter
{
    /// <summary>
    /// Set only by SetParamsFromJVars, and read by every handler and by ContainsTag, so that call
    /// has to come before the first notification.
    /// </summary>
    private TagObserverComponentSettings vars;
    /// <summary>
    /// Taken from this GameObject in Start; it receives the new animation labels and the translate
    /// action.
    /// </summary>
    private EntityComponent entity;

    /// <summary>
    /// Each entry is a list of string lists. Index 0 holds the tags to match, and index 1 holds the
    /// strings returned on a match, which ChangeLabel passes on as the last argument of each
    /// animation label. Stays empty unless the settings supply labels.
    /// </summary>
    public List<List<List<string>>> labels = new List<List<List<string>>>();
    /// <summary>
    /// Each entry is an event name and a value, optionally followed by a tag the sender must carry;
    /// VerifyEvents reads it.
    /// </summary>
    public List<List<string>> events = new List<List<string>>();

    /// <summary>
    /// The distinct union of the index-0 tag lists of labels entries that have at least two parts,
    /// in first-seen order; ContainsTag scans it in that order.
    /// </summary>
    private List<string> allowedTags = new List<string>();
    /// <summary>
    /// Tag counts kept across events; ContainsTag adds to it or resets it, and MatchTags compares
    /// it with each labels entry.
    /// </summary>
    private Dictionary<string, int> collectedTags = new Dictionary<string, int>();

    /// <summary>
    /// Lua parameters are ignored; only the JSON path configures this component.
    /// </summary>
    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // A null conversion falls back to default settings, and a missing labels or events token
        // keeps the current lists instead of clearing them.
        vars = ScenarioParamsConverter.ConvertJVars<TagObserverComponentSettings>(jVars) ?? new TagObserverComponentSettings();
        labels = vars.labels == null ? labels : ScenarioParamsConverter.ConvertObjectToTripleStringList(vars.labels);
        events = vars.events == null ? events : ScenarioParamsConverter.ConvertObjectToDoubleStringList(vars.events);
    }

    /// <summary>
    /// Runs once from Start, after the parameters are set. Entries with fewer than two parts are
    /// skipped because they have no result list.
    /// </summary>
    private void GetAllowedTags()
    {
        if (labels == null || labels.Count < 1)
        {
            return;
        }

        foreach (List<List<string>> list in labels)
        {
            if (list.Count < 2)
            {
                continue;
            }

            List<string> tags = list[0];

            foreach (string tag in tags)
            {
                if (!allowedTags.Contains(tag))
                {
                    allowedTags.Add(tag);
                }
            }
        }
    }

    /// <summary>
    /// Counts exact, case-sensitive matches; for ["a","b","a"] and "a" it returns 2.
    /// </summary>
    private int CountInList(List<string> list, string val)
    {
        int count = 0;

        foreach (string str in list)
        {
            count = str == val ? count + 1 : count;
        }

        return count;
    }

    /// <summary>
    /// Returns index 1 of the first labels entry whose tags fit collectedTags, or an empty list. A
    /// multi-tag entry fits only when each distinct tag was collected exactly as many times as it
    /// appears in the entry: ["a","a","b"] fits a=2, b=1 but not a=3, b=1. Collected tags that the
    /// entry does not name don't matter. A single-tag entry fits once that tag was collected at
    /// all, and an entry with no tags is passed over.
    /// </summary>
    private List<string> MatchTags()
    {
        for (int i = 0; i < labels.Count; i++)
        {
            List<string> labelTags = labels[i][0];

            if (labelTags.Count > 1)
            {
                Dictionary<string, int> tagCountDictionary = new Dictionary<string, int>();
                bool matchesCounter = true;

                for (int j = 0; j < labelTags.Count; j++)
                {
                    string val = labelTags[j];

                    // Each distinct tag is checked only once, since CountInList already accounts
                    // for its repeats.
                    if (!tagCountDictionary.ContainsKey(val))
                    {
                        tagCountDictionary.Add(val, 1);

                        if (collectedTags.ContainsKey(val))
                        {
                            if (collectedTags[val] != CountInList(labelTags, val))
                            {
                                matchesCounter = false;
                                break;
                            }
                        }
                        else
                        {
                            matchesCounter = false;
                            break;
                        }
                    }
                }

                if (matchesCounter)
                {
                    return labels[i][1];
                }
            }
            else if (labelTags.Count > 0 && collectedTags.ContainsKey(labelTags[0]))
            {
                return labels[i][1];
            }
        }

        return new List<string>();
    }

    /// <summary>
    /// Looks for the first allowed tag, in allowedTags order, that the sender carries. It records
    /// only that one tag and returns MatchTags' result, or an empty list when no allowed tag is
    /// carried. With no allowed tags at all, it skips matching and returns every string in labels
    /// flattened, which is empty when labels is empty.
    /// </summary>
    private List<string> ContainsTag(List<string> tags)
    {
        if (allowedTags.Count == 0)
        {
            if (labels.Count > 0)
            {
                List<string> result = new List<string>();

                result = labels.SelectMany(n => n).ToList().SelectMany(v => v).ToList();

                return result;
            }
            else
            {
                return new List<string>();
            }
        }

        for (int i = 0; i < allowedTags.Count; i++)
        {
            string allowedTag = allowedTags[i];

            for (int j = 0; j < tags.Count; j++)
            {
                string entityTag = tags[j];

                if (allowedTag == entityTag)
                {
                    // With useAllowedTags on, counts accumulate across events, so a two-tag entry
                    // such as ["a","b"] can match after separate a and b events. With it off, the
                    // dictionary holds only the latest tag with count 1, so only single-tag
                    // entries can match.
                    if (vars.useAllowedTags)
                    {
                        if (collectedTags.ContainsKey(entityTag))
                        {
                            collectedTags[entityTag]++;
                        }
                        else
                        {
                            collectedTags.Add(entityTag, 1);
                        }
                    }
                    else
                    {
                        collectedTags = new Dictionary<string, int>
                        {
                            {entityTag, 1}
                        };
                    }

                    return MatchTags();
                }
            }
        }

        return new List<string>();
    }

    /// <summary>
    /// Builds up to two animation labels from the matched strings and the event kind, applies them
    /// to entity, and plays the action named by the first one. When no labels entry matches,
    /// nothing changes, text included.
    /// </summary>
    private void ChangeLabel(Entity sender, bool drag, bool result)
    {
        GameObject gameObject = this.gameObject;
        List<string> senderTags = sender.tags;
        List<string> containsTag = ContainsTag(senderTags);
        List<List<string>> updatedLabels = new List<List<string>>();

        if (containsTag.Count < 1)
        {
            return;
        }

        string senderText = sender.text;

        // Copies the dragged or tapped entity's text onto this object's wrapper when changeText is
        // on and the text is not empty.
        if (!string.IsNullOrEmpty(senderText) && vars.changeText)
        {
            SwfWrapper entityWrapper = gameObject.GetComponent<SwfWrapper>();

            if (entityWrapper != null)
            {
                entityWrapper.SetText(senderText);
            }
        }

        // With one matched string, the outcome picks a Success label, whose third string differs
        // between drag and tap, or a Fail label.
        if (containsTag.Count == 1)
        {
            if (result)
            {
                if (drag)
                {
                    updatedLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", containsTag[0] });
                }
                else
                {
                    updatedLabels.Add(new List<string> { "Success", "idle", "afterRightTap", containsTag[0] });
                }
            }
            else
            {
                updatedLabels.Add(new List<string> { "Fail", "onCardFail", "onCardFail", containsTag[0] });
            }
        }
        else if (containsTag.Count == 2)
        {
            // With two matched strings, the first goes to a Default label when this object has a
            // DropZoneComponent, otherwise to a Focus label (a tap always uses Default), and the
            // second goes to Success. The result flag is not consulted in this branch.
            if (drag)
            {
                if (transform.GetComponent<DropZoneComponent>() != null)
                {
                    updatedLabels.Add(new List<string> { "Default", "onSuccessDrop", "onDrop", containsTag[0] });
                }
                else
                {
                    updatedLabels.Add(new List<string> { "Focus", "onSuccessDrop", "onDropRightDropZone", containsTag[0] });
                }

                updatedLabels.Add(new List<string> { "Success", "idle", "onDropRightDropZoneidle", containsTag[1] });
            }
            else
            {
                updatedLabels.Add(new List<string> { "Default", "onRightTap", "onRightTap", containsTag[0] });
                updatedLabels.Add(new List<string> { "Success", "idle", "afterRightTap", containsTag[1] });
            }
        }

        for (int i = 0; i < updatedLabels.Count; i++)
        {
            List<string> label = updatedLabels[i];
            entity.SetNewAnimationLabel(label[0], label[1], label[2], label[3]);
        }

        // Plays the action of the first label only, passing its second string and then its first.
        // A match of more than two strings adds no label and so plays nothing.
        if (updatedLabels.Count > 0)
        {
            entity.PlayTranslateAction(updatedLabels[0][1], updatedLabels[0][0]);
        }
    }

    /// <summary>
    /// Adds labels for configured events without playing anything. An entry applies when it has
    /// exactly two strings, or three with the third among the sender's tags. For onCardSuccess or
    /// onCardFail, its value is set under both Success and Fail; other names and other sizes are
    /// ignored.
    /// </summary>
    private void VerifyEvents(Entity sender, bool drag)
    {
        if (events.Count < 1)
        {
            return;
        }

        List<string> senderTags = sender.tags;
        List<List<string>> updatedLabels = new List<List<string>>();

        for (int i = 0; i < events.Count; i++)
        {
            List<string> eventTags = events[i];

            if (eventTags.Count == 2 || (eventTags.Count == 3 && senderTags.Contains(eventTags[2])))
            {
                if (eventTags[0] == "onCardSuccess")
                {
                    updatedLabels.Add(new List<string> {"Success", "onCardSuccess", "onCardSuccess", eventTags[1]});
                    updatedLabels.Add(new List<string> {"Fail", "onCardSuccess", "onCardSuccess", eventTags[1]});
                }
                else if (eventTags[0] == "onCardFail")
                {
                    updatedLabels.Add(new List<string> {"Fail", "onCardFail", "onCardFail", eventTags[1]});
                    updatedLabels.Add(new List<string> {"Success", "onCardFail", "onCardFail", eventTags[1]});
                }
            }
        }

        for (int i = 0; i < updatedLabels.Count; i++)
        {
            List<string> label = updatedLabels[i];
            entity.SetNewAnimationLabel(label[0], label[1], label[2], label[3]);
        }
    }

    /// <summary>
    /// Waits delay seconds, then runs ChangeLabel before VerifyEvents. VerifyEvents runs even when
    /// ChangeLabel found no match.
    /// </summary>
    private IEnumerator ProcessSwitch(Entity sender, bool drag, bool result, float delay)
    {
        yield return new WaitForSeconds(delay);

        ChangeLabel(sender, drag, result);

        VerifyEvents(sender, drag);
    }

    /// <summary>
    /// Treats n.sender as the drop zone and n.reciever as the dragged object. When either id is
    /// configured, the switch starts only if the dragged id equals dragObjectId or the zone id
    /// equals dropZoneId; with neither set, every drop passes. Both branches pass the dragged
    /// entity, whose tags drive the labels.
    /// </summary>
    private void VerifyDrop(Notification n, bool result)
    {
        EntityComponent dropEntity = n.sender.GetComponent<EntityComponent>();
        EntityComponent dragEntity = n.reciever.GetComponent<EntityComponent>();

        GameObject gameObject = this.gameObject;

        if (!string.IsNullOrEmpty(vars.dragObjectId) || !string.IsNullOrEmpty(vars.dropZoneId))
        {
            if (!string.IsNullOrEmpty(vars.dragObjectId) && vars.dragObjectId == dragEntity.entity.id)
            {
                StartCoroutine(ProcessSwitch(dragEntity.entity, true, result, vars.delay));
            }

            else if (!string.IsNullOrEmpty(vars.dropZoneId) && vars.dropZoneId == dropEntity.entity.id)
            {
                StartCoroutine(ProcessSwitch(dragEntity.entity, true, result, vars.delay));
            }
        }
        else
        {
            StartCoroutine(ProcessSwitch(dragEntity.entity, true, result, vars.delay));
        }
    }

    /// <summary>
    /// isOnSuccess selects outcomes: 1 (the default) reacts to successes only, 2 to failures only,
    /// and any other value to both. shouldDropHere limits drops to those whose zone is this object.
    /// </summary>
    private void OnSuccessfulDrop(Notification n)
    {
        if (vars.isOnSuccess == 2)
        {
            return;
        }

        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        VerifyDrop(n, true);
    }

    private void OnFailureDrop(Notification n)
    {
        if (vars.shouldDropHere && n.sender.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess == 1)
        {
            return;
        }

        VerifyDrop(n, false);
    }

    /// <summary>
    /// Taps check n.reciever, the tapped object, against this object and against tapObjectId; a
    /// wrong tap passes result false.
    /// </summary>
    private void OnWrongTap(Notification n)
    {
        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        if (vars.isOnSuccess == 1)
        {
            return;
        }

        EntityComponent tappedEntity = n.reciever.GetComponent<EntityComponent>();

        if (!string.IsNullOrEmpty(vars.tapObjectId) && tappedEntity.entity.id != vars.tapObjectId)
        {
            return;
        }

        StartCoroutine(ProcessSwitch(tappedEntity.entity, false, false, vars.delay));
    }

    /// <summary>
    /// Uses the same filters as OnWrongTap but for successes, and passes result true.
    /// </summary>
    private void OnRightTap(Notification n)
    {
        if (vars.isOnSuccess == 2)
        {
            return;
        }

        if (vars.shouldDropHere && n.reciever.gameObject != gameObject)
        {
            return;
        }

        EntityComponent tappedEntity = n.reciever.GetComponent<EntityComponent>();

        if (!string.IsNullOrEmpty(vars.tapObjectId) && tappedEntity.entity.id != vars.tapObjectId)
        {
            return;
        }

        StartCoroutine(ProcessSwitch(tappedEntity.entity, false, true, vars.delay));
    }

    /// <summary>
    /// GetAllowedTags runs here so that it sees the labels already set by SetParamsFromJVars.
    /// </summary>
    private void Start()
    {
        GetAllowedTags();
        entity = transform.GetComponent<EntityComponent>();

        NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnWrongTap, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightTap, NotificationName.ON_RIGHT_TAP_ACTION);
    }

    protected class TagObserverComponentSettings
    {
        public JToken labels;
        public JToken events;
        public bool shouldDropHere;
        public int isOnSuccess = 1;
        public bool isAnimationCyclic = true;
        public string dropZoneId = string.Empty;
        public string tapObjectId = string.Empty;
        public string dragObjectId = string.Empty;
        /// <summary>
        /// Seconds that ProcessSwitch waits before changing labels.
        /// </summary>
        public float delay = 0.01f;
        /// <summary>
        /// True accumulates tag counts across events; false keeps only the latest tag.
        /// </summary>
        public bool useAllowedTags = true;
        public bool changeText = true;
    }
}
