/*
 * Binds a scene object to its Entity data. Init stores the entity and initializes every
 * BaseComponent on the object, giving playable ones the entity's interactive object. PlayAction
 * relays an action to animation and sound subscribers, while SetNewAnimationLabel rebinds a state
 * machine state and action to another animation label, registering a MediaObject under a combined
 * key when needed. It also exposes sorting order, content rect and content size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class EntityComponent : MonoBehaviour, IScenarioParamsSetter
{
	public Entity entity;
	public bool isNoEvents;
	public bool isSynchronized;

    public event Action<string, WrapMode> OnPlayAnimation;
    public event Action<string> OnSoundPlay;

    protected class EntityComponentSettings
    {
        public int maxObjects = 0;
    }

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		// The Lua table must contain maxObjects, or the dictionary indexer throws.
		item.maxObjects = ScenarioParamsConverter.ObjectToInt(paramsDictionary["maxObjects"]);
	}

	public void SetParamsFromJVars (Newtonsoft.Json.Linq.JObject jVars, string fileName, Entity item)
	{
		EntityComponentSettings comSettings = ScenarioParamsConverter.ConvertJVars<EntityComponentSettings>(jVars) ?? new EntityComponentSettings();
		// A JSON object without maxObjects yields 0.
		item.maxObjects = comSettings.maxObjects;
	}

	public void Init(Entity currentEntity)
	{
		entity = currentEntity;
		BaseComponent[] rawComponents = GetComponents<BaseComponent>();
		foreach (BaseComponent component in rawComponents) {
			if(component is PlayableComponent) {
                var temp = component as PlayableComponent;
				temp.Init(currentEntity.interactiveObject, true);
			}
			else {
				component.Init();
			}
		}
	}

	public void PlayAction(string action, WrapMode wrapMode) {
		// Events without subscribers are null, hence the checks.
		if (OnPlayAnimation != null) {
			OnPlayAnimation(action, wrapMode);
		}
		if (OnSoundPlay != null) {
			OnSoundPlay(action);
		}
    }

    public void SetZOrder(float z)
    {
        var comp = this.GetComponentInChildren<SwfWrapper>();
        // z is truncated to an int: 2.7 becomes 2, -1.5 becomes -1.
        comp.SortingOrder = (int)z;
    }

    public void SetNewAnimationLabel(string state, string action, string g, string newLabel, string resourceId = null) {
        if (resourceId == null)
        {
            // Without a resourceId, the entity needs an animation whose triggerAction is
            // "default".
            resourceId = entity.interactiveObject.animations.Find(a => a.triggerAction == "default").resourceId;
        }
        // The key is state, action and label joined, e.g. "Success" + "onCardSuccess" + "win"
        // gives "SuccessonCardSuccesswin"; each key is added once. The special blank label uses
        // itself as resource id.
        if (newLabel == "blank swf label" && entity.interactiveObject.animations.All(a => a.triggerAction != state + action + newLabel))
        {
            entity.interactiveObject.animations.Add(new MediaObject(state + action + newLabel, newLabel, newLabel));
        }
        else if (entity.interactiveObject.animations.All(a => a.triggerAction != state + action + newLabel))
        {
            entity.interactiveObject.animations.Add(new MediaObject(state + action + newLabel, newLabel, resourceId));
        }
        StateMachine temp = GetComponent<StateMachineComponent>().machine;
        // The state and action pair must already exist in the machine, or the indexer throws.
        ActionState tempState = temp.dictionary[new ActionKey(state, action)];
        tempState.stateBindingName = state + action + newLabel;
    }

    public void PlayTranslateAction(string action, string state = null) {
        StateMachine temp = GetComponent<StateMachineComponent>().machine;
        if (!string.IsNullOrEmpty(state))
        {
            // With a state given, the action is played in that forced state; otherwise the machine
            // chooses.
            temp.PlayWithForcedState(action, state);
        }
        else {
            temp.Play(action);
        }
    }

    public Rect GetContentRect()
    {
        var dropZone = GetComponent<DropZoneComponent>();
        // A drop zone's area takes precedence over the SWF content rect.
        return dropZone != null ? dropZone.LocalZone : GetComponent<SwfWrapper>().LocalContentRect;
    }

    public Vector2 GetContentSize()
    {
        return GetComponentInChildren<SwfWrapper>().ContentSize;
    }

}
