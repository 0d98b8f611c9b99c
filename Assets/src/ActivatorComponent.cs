/*
 * Keeps this entity's touch disabled until every object id listed in the scenario settings has
 * been reported by a successful-drop notification, then enables touch. SetParamsFromJVars must run
 * before Start, because Start reads vars to decide whether to lock the entity and subscribe at
 * all. While drags start, it rebinds the entity's idle and card-result animation labels from the
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using System;


public class ActivatorComponent : BaseComponent, IScenarioParamsSetter
{
	private ActivatorComponentSettings vars;
	private EntityComponent entityComponent;
	private TouchComponent touchComponent;
	private bool locked;
	/// <summary>
	/// Ids from objectsToDrop that have already been dropped, each stored once.
	/// </summary>
	private List<string> droppedObjects = new List<string>();
	
	protected class ActivatorComponentSettings
	{
		public List<string> objectsToDrop = new List<string>();
		public string idleLabel = string.Empty;
		public string successLabel = string.Empty;
		public string failLabel = string.Empty;
		public int  rightObject = 1;
    }
    
	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item) {}

	public void SetParamsFromJVars (Newtonsoft.Json.Linq.JObject jVars, string fileName, Entity item) 
	{
		vars = ScenarioParamsConverter.ConvertJVars<ActivatorComponentSettings>(jVars) ?? new ActivatorComponentSettings();
	}

	private void OnSuccessfulDrop (Notification n) {
		// After unlocking, later drops are ignored.
		if (!locked) { return; }

		Entity entityBeDropped = n.reciever.gameObject.GetComponent<EntityComponent>().entity;
		
		// Only listed ids not yet counted are added, so repeats cannot inflate the count. Example:
		// objectsToDrop [a, b]; dropping a twice leaves [a], dropping b makes the counts equal and
		// unlocks touch.
		if (vars.objectsToDrop.Contains(entityBeDropped.id) && !droppedObjects.Contains(entityBeDropped.id)) {
			droppedObjects.Add(entityBeDropped.id);
		}
		
		if (vars.objectsToDrop.Count == droppedObjects.Count) {
			touchComponent.enabled = true;
			locked = false;
		}
	}
	
	private void OnDragStart (Notification n) {
		// Without an idle label no labels are rebound.
		if (string.IsNullOrEmpty(vars.idleLabel) || entityComponent == null) { return; }
		
		entityComponent.SetNewAnimationLabel("Default", "idle", "default", vars.idleLabel);

		// With rightObject 1 the Success state shows successLabel; otherwise success shows the
		// idle label and Fail shows failLabel.
		if (vars.rightObject == 1) {
			entityComponent.SetNewAnimationLabel("Success", "onCardSuccess", "onCardSuccess", vars.successLabel);
		} else {
			entityComponent.SetNewAnimationLabel("Success", "onCardSuccess", "onCardSuccess", vars.idleLabel);
			entityComponent.SetNewAnimationLabel("Fail", "onCardFail", "onCardFail", vars.failLabel);
		}
		entityComponent.SetNewAnimationLabel("Success", "onCardFail", "onCardFail", vars.idleLabel);

		// The idle animation is replayed only when this object is the one being dragged.
		if (gameObject == n.sender.gameObject) {
			entityComponent.PlayTranslateAction("idle", "Default");
		}
	}
	
	private void Start ()
	{
		// With no objects to drop, Start returns before locking or subscribing, so the component
		// stays inert and touch keeps its setting.
		if (vars.objectsToDrop == null || vars.objectsToDrop.Count < 1) { return; }
		
		entityComponent = gameObject.GetComponent<EntityComponent>();
		touchComponent = gameObject.GetComponent<TouchComponent>();
		touchComponent.enabled = false;
		locked = true;
		
		NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
		NotificationCenter.Instance.AddObserver(this, OnDragStart, NotificationName.ON_DRAG_OBJECT_START_DRAG);
    }
}
