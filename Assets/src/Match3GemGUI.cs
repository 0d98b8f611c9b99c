/*
 * Visual side of one gem: its animation entity, cached transform, screen position, scale and a
 * straight-line fall path. SetCustomEntity has to run before SetPosition, SetScale or SetState,
 * because those methods go through the cached transform and entity it stores. Move is called once
 * per frame and does nothing unless NeedsMove is set. When it is set, Move advances the gem from
 * StartMovePosition toward FinishMovePosition and clears the flag on arrival. The position and
 * scale fields mirror what was last written to the transform; they are not read back from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3GemGUI {
	private int id; // id
	private int gemType; // value
	public Match3GemLogic gemLogic;
	private Vector3 position; // coordinates on the screen
	private Vector3 scale;
	
	private Vector3 startMovePosition; // where should move from (fall down)
	private Vector3 finishMovePosition; // where should move to
	private bool needsMove = false;
	public Transform transform;
	public CustomEntityComponent customEntity;
	public GameObject go;
	/// <summary>
	/// Set only by SetCustomEntity; every position and scale write goes through it.
	/// </summary>
	public Transform cashedTransform;
	
	public string color;
	public bool pooled = false;
	
	public List<string> states;
	
	public Match3GemGUI ()
	{
	}
	
	//--------------------------------------------------
	// Getters/Setters
	public bool NeedsMove {
		get {
			return needsMove;
		}
		set {
			needsMove = value;
		}
	}
	
	public int GemType {
		get {
			return gemType;
		}
		set {
			gemType = value;
		}
	}
	
	public Vector3 StartMovePosition {
		get {
			return startMovePosition;
		}
		set {
			startMovePosition = value;
		}
	}
	
	public Vector3 FinishMovePosition {
		get {
			return finishMovePosition;
		}
		set {
			finishMovePosition = value;
		}
	}
	
	public int GetId() {
		return this.id;
	}
	
	public void SetId( int newId) {
		this.id = newId;
	}
	
	public void SetCustomEntity (CustomEntityComponent entity)
	{
		this.customEntity = entity;
		this.go = entity.gameObject;
		this.cashedTransform = this.go.transform;
	}
	
	public void SetState (string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
	{
		// The full state name is the colour, an underscore, then the state. Colour "X" with state
		// "idle" gives "X_idle". Bonus gems use the bare state name.
		string gemColor = this.color + "_";
		//we need getting value from here, because logic can be clear
		int value = gemLogic.BlockCounter;
		if (gemLogic.IsBonus)
			gemColor = string.Empty;
		customEntity.SetState(gemColor + stateName, mode, isPlayFromRandomFrame, playSound);
		
		// The counter label is only written when the count is positive; zero leaves whatever text
		// is already shown.
		if (value > 0)
			SetText (value.ToString ());
	}
	
	public void SetText (string text)
	{
		customEntity.wrapper.SetText(text);
	}
	
	public float GetCurrentLabelDuration ()
	{
		return customEntity.GetCurrentLabelDuration ();
	}
	
	public void SetPosition(Vector3 pos)
	{
		position = pos;
		this.cashedTransform.localPosition = position;
	}
	
	public void SetScale(Vector3 scale)
	{
		this.scale = scale;
		this.cashedTransform.localScale = scale;
	}

	// getting gem current scale
	public Vector3 GetScale() {
		return this.scale;
	}

	// getting gem current position
	public Vector3 GetPosition() {
		return this.position;
	}

	public void Move ()
	{
		if (NeedsMove)
		{
			// Read as the total time of a fall, so the speed below is distance divided by time and
			// every fall lasts the same time whatever its length.
			float inverseTime = Match3View.Instance.settings.gemFallDownTime;
			float gemDistance= Vector3.Distance (startMovePosition, finishMovePosition);
			float gemMoveSergeOnDelta = gemDistance / inverseTime;
			// Progress is measured from how far the current position already lies from the start,
			// plus this frame's step, so the gem must be placed at the start before the first
			// call. Example: distance 2, time 0.5 gives speed 4; with dt 0.02 and the gem 1.0 from
			// the start, 1.08 / 2 = progress 0.54.
			float gemCurrentDistance = Vector3.Distance (startMovePosition, GetPosition ()) + Time.deltaTime * gemMoveSergeOnDelta;
			float progress = gemCurrentDistance / gemDistance;
			// Clamping makes the last frame land exactly on the finish point and ends the move.
			if (progress > 1f) {
				progress = 1f;
				NeedsMove = false;
			}
			SetPosition (Vector3.Lerp(startMovePosition, finishMovePosition, progress));
		}
	}
}
