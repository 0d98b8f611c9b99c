/*
 * Lets the player drag an object by touch and decides what happens when it is dropped. On touch
 * start the component records where to return, computes a grab offset and plays "onFocus". While
 * the finger moves, the object follows it, clamped to an optional rectangle. On release it plays
 * "onMissDrop" unless a zone has already reported a success or fail drop. Drop notifications drive
 * the state machine, and its state changes then return the object, restore sorting or apply the
 * drop behaviour. Per-zone ranges of sorting orders, set from scenario params or from Lua, pick
 * the final z and sorting order of a dropped object.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Braredex.SWF;
using UnityEngine;
using LuaInterface;

public class DragComponent : PlayableComponent, ITouchResponsable, IScenarioParamsSetter
{
    /// <summary>
    /// Target shape for ConvertJVars: positionAdd holds x and y, minZ and maxZ give the default
    /// range, and each zoneZ entry is a zone id followed by a two-number list.
    /// </summary>
    protected class DragComponentSettings{
        public List<float> positionAdd;
        public float minZ;
        public float maxZ;
        public List<List<object>> zoneZ;
    }

	public bool isPlaceInTouchCenter;
	
	/// <summary>
	/// Stays true until a zone accepts or rejects the object; success and fail drops clear it so
	/// release does not also play "onMissDrop", and ReturnToStart sets it back.
	/// </summary>
	private bool isReturn = true;
	/// <summary>
	/// Sorting order that SetRenderers applies; Start reads it from the wrapper and ReturnZPos
	/// replaces it, also using it as the z position.
	/// </summary>
	private int currentOrder;
	private string currentLayer;
	/// <summary>
	/// Entity position captured at touch start, or the current position of a
	/// LinearMovementComponent while returning; its z is also kept during the drag.
	/// </summary>
	private Vector3 returnPosition;
	private Vector2 lastTouch;
	/// <summary>
	/// Added to the touch world point while dragging, so either the grab point stays under the
	/// finger or the content centre does.
	/// </summary>
	private Vector3 offset;
	private Vector3 positionAdd = Vector3.zero;
	
	/// <summary>
	/// Maps a zone id to a (min, max) sorting order range; the empty-string key is the fallback for
	/// zones without their own entry. It is created on the first CustomizeDroppedZ call.
	/// </summary>
	private Dictionary<string, Vector2> customDroppedZ;
	/// <summary>
	/// Id of the entity that sent the last success or fail drop; ReturnZPos uses it to choose a
	/// range.
	/// </summary>
	private string zoneId;
	
	[SerializeField]
	private DragState currentDragObjectState;
	[SerializeField]
	private DropBehavior dropBehavior;
	[SerializeField]
	private ReturnMode returnMode;

	private SwfWrapper wrapper;
	/// <summary>
	/// Null means the drag is not bounded.
	/// </summary>
	private Rect? movingRect;
	/// <summary>
	/// Glow instance that lives only while this object is being dragged.
	/// </summary>
	private GameObject go;

    /// <summary>
    /// Handles three scenario file names and ignores all others; the Lua tables are 1-based, hence
    /// indices 1 and 2.
    /// </summary>
    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
        switch (fileName)
        {
            case "6156":
                {
                    isPlaceInTouchCenter = true;
                    if (paramsDictionary.ContainsKey("positionAdd"))
                    {
                        var positionAddTable = paramsDictionary["positionAdd"] as LuaTable;
                        // Only x and y are read; StartDrag subtracts this from the centre offset.
                        positionAdd = new Vector3(ScenarioParamsConverter.ObjectToFloat(positionAddTable[1]), ScenarioParamsConverter.ObjectToFloat(positionAddTable[2]), 0);
                    }
                    break;
                }
            case "9726":
                {
                    if (paramsDictionary.ContainsKey("minZ") && paramsDictionary.ContainsKey("maxZ"))
                    {
                        float minZ = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["minZ"]);
                        float maxZ = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["maxZ"]);
                        // The empty key makes this the range for every zone.
                        CustomizeDroppedZ(string.Empty, minZ, maxZ);
                    }
                    else
                    {
                        Debug.LogWarning("Wrong params for lua script 9726");
                    }
                    break;
                }
            case "15694":
                {
                    if (paramsDictionary.ContainsKey("zoneZ"))
                    {
                        var zoneZTable = paramsDictionary["zoneZ"] as LuaTable;

                        // Entries are read at keys 1 to Count, each shaped {zoneId, {minZ, maxZ}};
                        // for example {{"a", {1, 5}}} calls CustomizeDroppedZ("a", 1, 5).
                        int discrepancyCount = zoneZTable.Values.Count;
                        for (int i = 0; i < discrepancyCount; i++)
                        {
                            var temp = zoneZTable[i + 1] as LuaTable;
                            string containerId = ScenarioParamsConverter.ObjectToString(temp[1]);
                            var temp1 = temp[2] as LuaTable;
                            float minZ = ScenarioParamsConverter.ObjectToFloat(temp1[1]);
                            float maxZ = ScenarioParamsConverter.ObjectToFloat(temp1[2]);

                            CustomizeDroppedZ(containerId, minZ, maxZ);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Wrong params for lua script 15694");
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// JSON counterpart of SetParamsFromLua with 0-based lists; if conversion yields null, the
    /// empty settings make "9726" register a 0 to 0 default range.
    /// </summary>
    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        var settings = ScenarioParamsConverter.ConvertJVars<DragComponentSettings>(jVars) ?? new DragComponentSettings();
        switch (fileName)
        {
            case "6156":
                {
                    isPlaceInTouchCenter = true;
                    positionAdd = ScenarioParamsConverter.ConvertObjectToVector3(settings.positionAdd);
                        break;
                }
            case "9726":
                {
                    CustomizeDroppedZ(string.Empty, settings.minZ, settings.maxZ);
                    break;
                }
            case "15694":
                {
                    if (settings.zoneZ != null)
                    {
                        foreach (var innerSettings in settings.zoneZ)
                        {
                            if (innerSettings.Count >= 2)  // to get sure both zoneId and zCoordinate exist
                            {
                                // Entries with an empty id or fewer than two numbers are skipped
                                // without a warning.
                                var containerId = ScenarioParamsConverter.ConvertObjectToString(innerSettings[0]);
                                var zCoordinate = ScenarioParamsConverter.ConvertObjectToList<float>(innerSettings[1]);
                                
                                if (!string.IsNullOrEmpty(containerId) && zCoordinate.Count >= 2)  // there should be both minZ and maxZ
                                {
                                    CustomizeDroppedZ(containerId, zCoordinate[0], zCoordinate[1]);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Wrong params for lua script 15694");
                    }
                    break;
                }
        }
    }
	
	/// <summary>
	/// Caches the wrapper and its starting sorting order, which SetRenderers and ReturnZPos later
	/// read.
	/// </summary>
	private void Start()
	{
		wrapper = GetComponent<SwfWrapper>();
		currentOrder = wrapper.SortingOrder;
	}

	/// <summary>
	/// Copies drop and return settings from the DragObject, so the cast throws for any other
	/// InteractiveObject. Each handler subscribed here ignores notifications about other objects.
	/// </summary>
	public override void Init(InteractiveObject interactiveObject, bool isNeedStateMachine = true)
	{
		base.Init(interactiveObject, isNeedStateMachine);
		var dragEntity = (DragObject)interactiveObject;
		dropBehavior = dragEntity.dropBehavior;
		returnMode = dragEntity.returnMode; 
		NotificationCenter.Instance.AddObserver(this, OnWrongDrop, NotificationName.ON_WRONG_DROP);
		NotificationCenter.Instance.AddObserver(this, OnSuccessDrop, NotificationName.ON_SUCCESSFUL_DROP);	
		NotificationCenter.Instance.AddObserver(this, OnFailDrop, NotificationName.ON_FAILURE_DROP);	
		NotificationCenter.Instance.AddObserver(this, Glow, NotificationName.ON_DRAG_OBJECT_START_DRAG);	
		NotificationCenter.Instance.AddObserver(this, Glow2, NotificationName.ON_DRAG_OBJECT_STOP_DRAG);	
    }

    /// <summary>
    /// Destroys the glow that Glow created when this object's drag stops.
    /// </summary>
    private void Glow2(Notification obj)
    {
		if (obj.sender.gameObject != gameObject) return;

		if (go != null) {
			Destroy(go);
		}
	}

	/// <summary>
	/// Spawns the "glow" resource as a child at the touch point with the object's z, sorted two
	/// above the object so it draws on top, and loops "glow touch".
	/// </summary>
	private void Glow(Notification obj)
	{
		if (obj.sender.gameObject != gameObject) return;

            go = Instantiate(Resources.Load("glow")) as GameObject;
		var animationPlayer = go.GetComponent<AnimationPlayer>();
		go.transform.parent = transform;
		var position = Camera.main.ScreenToWorldPoint(obj.GetArgs<NotificationArgsObjectStartDrag>().position);
		position.z = transform.position.z;
		go.transform.position = position;
		go.transform.localScale = Vector3.one;
		animationPlayer.SortingLayerName = "Interactive";
		animationPlayer.SortingOrder = GetComponent<SwfWrapper>().SortingOrder + 2;
		animationPlayer.Play("glow touch", true);
	}

    /// <summary>
    /// State names reported by the state machine are parsed into DragState and routed to
    /// OnStateChanged.
    /// </summary>
    protected override void ConfigurateStateMachine()
	{
		stateMachine = GetComponent<StateMachineComponent>();
		stateMachine.Init(new DragFiller());
		stateMachine.OnStateChanged += s => OnStateChanged(EnumHelper.FromString<DragState>(s));
	}

	/// <summary>
	/// Records the zone for ReturnZPos and clears isReturn so release does not also count as a
	/// miss.
	/// </summary>
	private void OnFailDrop(Notification obj)
	{
		if (obj.reciever != this) 
			return;
		zoneId = obj.sender.GetComponent<EntityComponent>().entity.id;
		Play("onFailDrop");
		isReturn = false;
	}

	private void OnSuccessDrop(Notification obj)
	{
		if (obj.reciever != this) 
			return;
		zoneId = obj.sender.GetComponent<EntityComponent>().entity.id;
		Play("onSuccessDrop");
		isReturn = false;
	}

	/// <summary>
	/// Leaves zoneId and isReturn as they are, so the object is treated as not placed.
	/// </summary>
	private void OnWrongDrop(Notification obj)
	{
		if (obj.reciever != this) 
			return;

		Play("onMissDrop");
	}

	private void Play(string stateAction)
	{
		stateMachine.Play(stateAction);
	}

	/// <summary>
	/// Default starts the return, Focus applies the layer that StartDrag set, and Success or Fail
	/// sets z from the zone range before applying the drop behaviour.
	/// </summary>
	private void OnStateChanged(DragState obj)
	{
		currentDragObjectState = obj;
		switch (obj)
		{
			case DragState.Default:
				StartCoroutine(ReturnToStart());
				break;
			case DragState.Focus:
				SetRenderers();
				break;
			case DragState.Success:
			case DragState.Fail:
				ReturnZPos();
				ProcessDropBehaviour();
				NotificationCenter.Instance.PostNotification(this, NotificationName.AFTER_ENGINE);
				break;
		}
	}

	private void SetRenderers()
	{
		wrapper.SortingLayerName = currentLayer;
		wrapper.SortingOrder = currentOrder;
	}

	/// <summary>
	/// Whatever the behaviour, touch is disabled so the object cannot be dragged again, and it is
	/// moved to the "Game" layer with the order ReturnZPos just chose.
	/// </summary>
	private void ProcessDropBehaviour()
	{
		switch (dropBehavior)
		{
			case DropBehavior.Disappear:
				GetComponent<SwfWrapper>().IsVisible = false;
				break;
			case DropBehavior.StandStill:
				NotificationCenter.Instance.PostNotification(this, NotificationName.DISABLE_MOVEMENT);
				break;
			case DropBehavior.MoveIfYouWish:
				break;
		}
		GetComponent<TouchComponent>().enabled = false;
		currentLayer = "Game";
		SetRenderers();
	}

	/// <summary>
	/// Stopping coroutines halts a running return so it cannot fight the drag. Example of the
	/// clamp: a rect with x 0..10 and y 0..5 turns (12, -1) into (10, 0).
	/// </summary>
	private void ProcessAlignment(Vector2 pos)
	{
		StopAllCoroutines();
		var position = Camera.main.ScreenToWorldPoint(pos) + offset;
		position.z = returnPosition.z;
		
		if (movingRect != null && !movingRect.Value.Contains(position))
		{
			position = new Vector3(Mathf.Clamp(position.x, movingRect.Value.xMin, movingRect.Value.xMax),
				Mathf.Clamp(position.y, movingRect.Value.yMin, movingRect.Value.yMax),
				position.z);
		}
		transform.localPosition = position;
	}

	/// <summary>
	/// The start notification goes first so Glow can place its effect, then the return position is
	/// captured before dragging begins.
	/// </summary>
	public void OnTouchBeginAction(Vector2 pos)
	{
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_DRAG_OBJECT_START_DRAG, new NotificationArgsObjectStartDrag(pos));
		returnPosition = EntityObject.entity.position;
		StartDrag(pos);
	}

	public void OnTouchAction(Vector2 pos)
	{
		ProcessAlignment(pos);
	}

	/// <summary>
	/// The stop notification carries the world point and fromHiding; a release still in Focus with
	/// no zone verdict plays "onMissDrop".
	/// </summary>
	public void OnTouchEndedAction(bool fromHiding, Vector2 pos)
	{
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_DRAG_OBJECT_STOP_DRAG, 
			new NotificationArgsObjectStopDrag(Camera.main.ScreenToWorldPoint(pos), fromHiding));

		if (isReturn && currentDragObjectState == DragState.Focus)
		{
			Play("onMissDrop");
		}
	}

	/// <summary>
	/// Puts the object on the "Interactive" layer and blocks other movement while dragging.
	/// </summary>
	private void StartDrag(Vector2 pos)
	{
		currentLayer = "Interactive";
		NotificationCenter.Instance.PostNotification(this, NotificationName.DISABLE_MOVEMENT);
		Play("onFocus");

		if (isPlaceInTouchCenter)
		{
			Rect rect = wrapper.LocalContentRect;
			// Centre mode: a LocalContentRect at x 0, y 0, width 4, height 2 gives (2, -1, 0), and
			// a positionAdd of (1, 1) makes it (1, -2, 0).
			offset = new Vector3(rect.x + rect.width / 2, -rect.y - rect.height / 2, 0);
			offset -= positionAdd;
		}
		else
		{
			// Keeps the grab point; z is zeroed so the drag z comes from returnPosition.
			offset = transform.localPosition - Camera.main.ScreenToWorldPoint(pos);
			offset.z = 0;
		}
	}

	/// <summary>
	/// Outlines ContentRect in red at z 0 in the editor, and only once Start has set the wrapper.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (wrapper == null)
			return;
		var rect =  wrapper.ContentRect;
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMax, 0), new Vector3(rect.xMax, rect.yMin, 0));
		Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMin, 0), new Vector3(rect.xMin, rect.yMin, 0));
		Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMin, 0), new Vector3(rect.xMin, rect.yMax, 0));
		Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMax, 0), new Vector3(rect.xMax, rect.yMax, 0));
	}

	/// <summary>
	/// JumpToStart snaps back, following a LinearMovementComponent if present, MoveToStart animates
	/// through Move, and Stay leaves the object in place. Every mode then posts the return and
	/// movement notifications, reapplies z and sorting, and rearms isReturn.
	/// </summary>
	IEnumerator ReturnToStart()
	{
		switch (returnMode)
		{
			case ReturnMode.JumpToStart:
				LinearMovementComponent move = GetComponent<LinearMovementComponent>();
				if (move)
				{
					returnPosition = move.currentPosition;
				}

				transform.localPosition = returnPosition;
				currentLayer = "Game";
				yield return null;
				break;
			case ReturnMode.MoveToStart:
				yield return StartCoroutine(Move());
				break;
			case ReturnMode.Stay:
				break;
		}
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_DRAG_OBJECT_RETURN);
		NotificationCenter.Instance.PostNotification(this, NotificationName.ENABLE_MOVEMEN);
		ReturnZPos();
		SetRenderers();
		isReturn = true;
	}

	IEnumerator Move()
	{
		LinearMovementComponent move = GetComponent<LinearMovementComponent>();
		float startTime = Time.time;
		Vector3 startPoint = transform.localPosition;
		// Over 0.5 s the target is re-read each frame so a moving start point is followed; at 0.25
		// s the object is halfway. The loop ends before t reaches 1, so the final assignment snaps
		// it exactly.
		while (Time.time - startTime < 0.5f)
		{
			if (move)
			{
				returnPosition = move.currentPosition;
			}
			transform.localPosition = Vector3.Lerp(startPoint, returnPosition, (Time.time - startTime) / 0.5f);
			yield return null;
		}
		transform.localPosition = returnPosition;
		currentLayer = "Game";
		SetRenderers();
	}

	/// <summary>
	/// With ranges and a recorded zone, picks a random order from the zone's range or the default
	/// one, truncating the float (3.7 becomes 3); if neither key exists, currentOrder is kept.
	/// Without them the wrapper's order is used. The chosen order becomes z.
	/// </summary>
	private void ReturnZPos()
	{
		if (customDroppedZ != null && zoneId != null)
		{
			Vector2 orderRange;
			if (customDroppedZ.ContainsKey(zoneId))
			{
				orderRange = customDroppedZ[zoneId];
				currentOrder = (int)Random.Range(orderRange.x, orderRange.y);
			} 
			else if (customDroppedZ.ContainsKey(string.Empty))
			{
				orderRange = customDroppedZ[string.Empty];
				currentOrder = (int)Random.Range(orderRange.x, orderRange.y);
			}
		}
		else
		{
			currentOrder = wrapper.SortingOrder;
		}

		var pos = transform.localPosition;
		pos.z = currentOrder;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Returns true whenever a default range exists, even if the zone has none, matching the
	/// fallback in ReturnZPos.
	/// </summary>
	public bool HasCustomZ(string zoneId)
	{
		if (customDroppedZ != null && (customDroppedZ.ContainsKey(string.Empty) || customDroppedZ.ContainsKey(zoneId)))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The first range registered for a key wins, and later calls with the same id are ignored; an
	/// empty id sets the default.
	/// </summary>
	[CalledFromLua]
	public void CustomizeDroppedZ(string zoneId, float minOrder, float maxOrder)
	{
		var orderRange = new Vector2(minOrder, maxOrder);
		if (customDroppedZ == null)
		{
			customDroppedZ = new Dictionary<string, Vector2>();
		}

		if (!customDroppedZ.ContainsKey(zoneId)) 
		{
			customDroppedZ.Add(zoneId, orderRange);
		}
	}

	/// <summary>
	/// Bounds are compared with the same computed position that ProcessAlignment writes.
	/// </summary>
	[CalledFromLua]
	public void SetDragRect(Rect rect)
	{
		movingRect = rect;
	}
}
