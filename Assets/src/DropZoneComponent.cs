using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Drop zone entity. Zone is its area in card coordinates: the frame of its zone, or the content
/// rect of its animation when the zone has no frame; LocalZone is that area relative to the
/// object. The card drops a dragged object into it through DropInZone, which posts ON_RIGHT_DROP
/// (sender the zone, receiver the dragged object) for the engine to judge. A drop the engine does
/// not answer with ON_WRONG_DROP is accepted: ON_SUCCESSFUL_DROP, and the object counts towards
/// the entity's maxObjects until it is dragged again. A wrong one goes back by itself, so the zone
/// posts ON_FAILURE_DROP and AFTER_ENGINE for it, to have the wrong action counted.
/// </summary>
public class DropZoneComponent : PlayableComponent, IScenarioParamsSetter
{
	public DropZoneObject dropZoneObject;

	private readonly List<Component> droppedObjects = new List<Component>();
	private bool isWrongDrop;

	public Rect Zone
	{
		get { return HasFrame ? dropZoneObject.zone.frame : GetComponent<SwfWrapper>().ContentRect; }
	}

	public Rect LocalZone
	{
		get
		{
			if (!HasFrame)
			{
				return GetComponent<SwfWrapper>().LocalContentRect;
			}
			Rect zone = Zone;
			zone.position -= (Vector2)transform.localPosition;
			return zone;
		}
	}

	private bool HasFrame
	{
		get { return dropZoneObject.zone != null && (dropZoneObject.zone.frame.width != 0 || dropZoneObject.zone.frame.height != 0); }
	}

	public override void Init(InteractiveObject interactiveObject, bool isNeedStateMachine = true)
	{
		base.Init(interactiveObject, isNeedStateMachine);
		dropZoneObject = (DropZoneObject)interactiveObject;
		NotificationCenter.Instance.AddObserver(this, n => isWrongDrop |= n.sender == this, NotificationName.ON_WRONG_DROP);
		NotificationCenter.Instance.AddObserver(this, n => droppedObjects.Remove(n.sender), NotificationName.ON_DRAG_OBJECT_START_DRAG);
	}

	protected override void ConfigurateStateMachine()
	{
		stateMachine = GetComponent<StateMachineComponent>();
		stateMachine.Init(new ZoneFiller());
	}

	public bool IsDropOnZone(Vector3 position)
	{
		return Zone.Contains(position);
	}

	public bool CheckMaxObjecct()
	{
		return droppedObjects.Count < EntityObject.entity.maxObjects;
	}

	/// <summary>
	/// The notification is the dragged object's stop-drag, with the object as sender.
	/// </summary>
	public void DropInZone(Notification notification)
	{
		Component dragged = notification.sender;
		isWrongDrop = false;
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_RIGHT_DROP, dragged);
		stateMachine.Play(isWrongDrop ? "onFailDrop" : "onSuccessDrop");
		if (isWrongDrop)
		{
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_FAILURE_DROP, dragged);
			NotificationCenter.Instance.PostNotification(this, NotificationName.AFTER_ENGINE);
			return;
		}
		droppedObjects.Add(dragged);
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SUCCESSFUL_DROP, dragged);
	}

	/// <summary>
	/// Scenario 13420 sets the entity's maxObjects, as the entity component reads it.
	/// </summary>
	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		EntityObject.SetParamsFromLua(paramsDictionary, fileName, item);
	}

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		EntityObject.SetParamsFromJVars(jVars, fileName, item);
	}
}
