/*
 * Plays a one-shot animation on each character the view owns, then leaves it looping a second
 * state or hides it. Each character's own delay field acts as its state. At -1 it has not started.
 * A positive value is the time left in the one-shot animation. At -2 it is finished. Update runs
 * this per frame and finishes the action once every character reads -2. The constructor takes the
 * view's own character list rather than a copy, so changes made here show on the view's characters
 * directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WrapMode = UnityEngine.WrapMode;

public class Match3GUIChangeCharacterState : Match3IAction
{
	/// <summary>
	/// Always starts from the first frame, never a random one, and lets the entity play sound.
	/// </summary>
	private void SetState(int ind, string state, WrapMode mode)
	{
		this.characters[ind].SetState(state, mode, false, true);
	}

	private void OnFirstUpdate(int ind)
	{
		Match3GUICharacter match3GUICharacter = this.characters[ind];
		this.SetState(ind, this.characters[ind].onceState, WrapMode.Once);
		match3GUICharacter.delay = ((this.characters.Count <= 0) ? 0f : match3GUICharacter.GetCurrentLabelDuration());
	}

	public void Update()
	{
		// Stays true only if every character already read -2 when checked. A character that
		// reaches -2 during this pass has cleared the flag, so the action finishes on a later
		// frame at the earliest.
		bool allCharactersDone = true;
		for (int i = this.characters.Count - 1; i >= 0; i--)
		{
			// -1 is the default delay of a new Match3GUICharacter. This is its first frame here:
			// it only starts the animation, and the countdown begins next frame.
			if (this.characters[i].delay == -1f)
			{
				this.OnFirstUpdate(i);
				allCharactersDone = false;
			}
			else
			{
				Match3GUICharacter match3GUICharacter = this.characters[i];
				if (match3GUICharacter.delay != -2f)
				{
					allCharactersDone = false;
					match3GUICharacter.delay -= Time.deltaTime;
					if (match3GUICharacter.delay <= 0f)
					{
						if (match3GUICharacter.loopedState != string.Empty)
						{
							this.SetState(i, match3GUICharacter.loopedState, WrapMode.Loop);
						}
						else
						{
							match3GUICharacter.go.SetActive(false);
						}
						// -2 marks the character as finished, so later passes skip it and it no
						// longer blocks the finish.
						match3GUICharacter.delay = -2f;
					}
				}
			}
		}
		if (allCharactersDone)
		{
			this.OnFinish();
		}
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void OnFinish()
	{
		// Clears the static reference whether or not it points to this object.
		Match3GUIChangeCharacterState.Instance = null;
		this.isDone = true;
	}

	public void OnStart()
	{
	}

	public Match3GUIChangeCharacterState()
	{
		// Only the first live instance registers itself. A second one built while Instance is set
		// still runs, but is not reachable through Instance.
		if (Match3GUIChangeCharacterState.Instance == null)
		{
			Match3GUIChangeCharacterState.Instance = this;
		}
		this.gui = Match3View.Instance;
		this.characters = this.gui.characters;
	}

	public static Match3GUIChangeCharacterState Instance;

	private bool isDone;

	private List<Match3GUICharacter> characters;

	private Match3View gui;
}
