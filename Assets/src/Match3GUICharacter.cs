/*
 * Wraps a custom entity and its game object as an animated character. It keeps the character's
 * named list of animation states and caches its transform for position calls. The onceState,
 * loopedState and delay fields are not used here. Match3GUIChangeCharacterState reads and writes
 * them to sequence the character's animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3GUICharacter
{
	public Match3GUICharacter(CustomEntityComponent entity, Match3Settings.Character settings, bool setDefaultState = true)
	{
		this.entity = entity;
		this.states = settings.states;
		this.name = settings.name;
		this.go = entity.gameObject;
		this.cashedTransform = this.go.transform;
		// With setDefaultState false the entity keeps whatever state it already has. Otherwise
		// index 0 of the states list is treated as the default looping state.
		if (!setDefaultState)
		{
			return;
		}
		if (this.states.Count > 0)
		{
			this.SetState(0, WrapMode.Loop, false, true);
		}
		else
		{
			// With an empty list the error is logged and no state is set, so the character is
			// still built.
			Debug.LogError("character states list is empty!");
		}
	}

	public void SetPosition(Vector3 position)
	{
		this.cashedTransform.localPosition = position;
	}

	public Vector3 GetPosition()
	{
		return this.cashedTransform.localPosition;
	}

	public void SetActive(bool flag)
	{
		this.go.SetActive(flag);
	}

	public void SetState(string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
	{
		this.entity.SetState(stateName, mode, isPlayFromRandomFrame, playSound, true);
	}

	public void SetState(int stateIndex, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
	{
		// The index must be within the states list. It is looked up directly, with no range check.
		string stateName = this.states[stateIndex];
		this.entity.SetState(stateName, mode, isPlayFromRandomFrame, playSound, true);
	}

	public float GetCurrentLabelDuration()
	{
		return this.entity.GetCurrentLabelDuration();
	}

	public string name;

	private List<string> states;

	private List<string> successStates;

	public CustomEntityComponent entity;

	public GameObject go;

	private Transform cashedTransform;

	public string onceState = string.Empty;

	public string loopedState = string.Empty;

	/// <summary>
	/// -1 means no state change has started yet. Match3GUIChangeCharacterState sets it to -2 when
	/// done and does not set it back.
	/// </summary>
	public float delay = -1f;
}
