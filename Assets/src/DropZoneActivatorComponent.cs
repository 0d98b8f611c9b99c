/*
 * Hides a drop zone at start by scaling it to zero, and shows it again when the drop numbered
 * actionNumber is a success. Drop and drag start notifications change the shared counter, the
 * visibility and the entity's maxObjects.
 */
using LuaInterface;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DropZoneActivatorComponent : BaseComponent, IScenarioParamsSetter
{
	protected class DropZoneActivatorComponentSettings
    {
		public int actionNumber;
		public bool hideOnDrop = true;
	}

	DropZoneActivatorComponentSettings vars = new DropZoneActivatorComponentSettings();

	Entity entity;
	Transform cashedTransform;
	Vector3 initialScale;
	bool visible;
	/// <summary>
	/// This counts every successful and failed drop since Start.
	/// </summary>
	int actionCounter;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		vars = ScenarioParamsConverter.ConvertJVars<DropZoneActivatorComponentSettings>(jVars) ?? new DropZoneActivatorComponentSettings();
	}

	void DropProcess(bool result)
	{
		actionCounter++;

		// The zone is shown only when the drop with exactly this number succeeds. For example,
		// with actionNumber 2 a failed second drop takes the counter past 2, and the zone never
		// appears.
		if (actionCounter == vars.actionNumber && result)
        {
			entity.maxObjects = 1;
			cashedTransform.localScale = initialScale;
			visible = true;
		}
        else if (visible && vars.hideOnDrop)
        {
			cashedTransform.localScale = Vector3.zero;
		}
	}

	void OnSuccessfulDrop(Notification n)
	{
		DropProcess(true);
	}

	void OnFailureDrop(Notification n)
	{
		DropProcess(false);
	}

	void OnDragStart(Notification n)
	{
		if (actionCounter < vars.actionNumber)
        {
			// While the counter is below actionNumber, each drag start sets maxObjects to -1.
			// Showing the zone sets it to 1.
			entity.maxObjects = -1;
		}
	}

	// Use this for initialization
	void Start ()
	{
		cashedTransform = gameObject.transform;
		entity = gameObject.GetComponent<EntityComponent>().entity;
		initialScale = cashedTransform.localScale;

		// The original scale is saved first so that DropProcess can put it back.
		cashedTransform.localScale = Vector3.zero;
		NotificationCenter.Instance.AddObserver(this, OnSuccessfulDrop, NotificationName.ON_SUCCESSFUL_DROP);
		NotificationCenter.Instance.AddObserver(this, OnFailureDrop, NotificationName.ON_FAILURE_DROP);
		NotificationCenter.Instance.AddObserver(this, OnDragStart, NotificationName.ON_DRAG_OBJECT_START_DRAG);
	}
}
