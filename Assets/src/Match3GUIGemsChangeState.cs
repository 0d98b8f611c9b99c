/*
 * Plays each gem's one-shot animation, optionally shows a text on it, and then either sets its
 * looping state or hides it and marks it pooled. Entries are dropped as they finish, and the
 * action is done when the list is empty. A Delay of -1 marks an entry that has not started. After
 * the first frame, Delay holds the time left in the one-shot. The first instance built registers
 * itself as Instance. While it runs, AddGems can merge more entries into it, replacing any entry
 * for the same gem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3GUIGemsChangeState : Match3IAction
{
	public Match3GUIGemsChangeState(List<Match3GUIGemsChangeState.GUIGemNewState> gems)
	{
		if (Match3GUIGemsChangeState.Instance == null)
		{
			Match3GUIGemsChangeState.Instance = this;
		}
		this.gems = gems;
	}

	/// <summary>
	/// The two indexes are looked up in each gem's own states list, so both must be valid for every
	/// gem. Each entry starts at Delay -1 with no text.
	/// </summary>
	public static List<Match3GUIGemsChangeState.GUIGemNewState> GenerateStateList(List<Match3GemGUI> gemObjs, int onceState, int loopedState)
	{
		List<Match3GUIGemsChangeState.GUIGemNewState> list = new List<Match3GUIGemsChangeState.GUIGemNewState>();
		for (int i = 0; i < gemObjs.Count; i++)
		{
			Match3GUIGemsChangeState.GUIGemNewState guigemNewState = new Match3GUIGemsChangeState.GUIGemNewState();
			Match3GemGUI gem = gemObjs[i];
			guigemNewState.Gem = gem;
			guigemNewState.OnceState = gem.states[onceState];
			guigemNewState.LoopedState = gem.states[loopedState];
			guigemNewState.Delay = -1f;
			list.Add(guigemNewState);
		}
		return list;
	}

	public void OnStart()
	{
	}

	/// <summary>
	/// Linear search by gem id. Returns the first match, or -1 when the gem has no entry.
	/// </summary>
	private int FindIndex(Match3GUIGemsChangeState.GUIGemNewState newGem)
	{
		int id = newGem.Gem.GetId();
		for (int i = 0; i < this.gems.Count; i++)
		{
			if (this.gems[i].Gem.GetId() == id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// An entry for a gem that is already listed replaces the old one in place. If the new entry
	/// has Delay -1, that gem's animation restarts on the next Update. Gems not listed are
	/// appended.
	/// </summary>
	public void AddGems(List<Match3GUIGemsChangeState.GUIGemNewState> addGems)
	{
		for (int i = 0; i < addGems.Count; i++)
		{
			Match3GUIGemsChangeState.GUIGemNewState guigemNewState = addGems[i];
			int existingIndex = this.FindIndex(guigemNewState);
			if (existingIndex != -1)
			{
				this.gems[existingIndex] = guigemNewState;
			}
			else
			{
				this.gems.Add(guigemNewState);
			}
		}
	}

	private void SetState(int ind, string state, WrapMode mode)
	{
		this.gems[ind].Gem.SetState(state, mode, false, true);
	}

	private void OnFirstUpdate(int ind)
	{
		Match3GUIGemsChangeState.GUIGemNewState guigemNewState = this.gems[ind];
		this.SetState(ind, guigemNewState.OnceState, WrapMode.Once);
		// Text defaults to an empty string, so only entries given a text change the gem's label.
		if (guigemNewState.Text != string.Empty)
		{
			this.gems[ind].Gem.SetText(guigemNewState.Text);
		}
		// The countdown is set to the length of the once state that was just applied.
		guigemNewState.Delay = ((this.gems.Count <= 0) ? 0f : guigemNewState.Gem.GetCurrentLabelDuration());
	}

	public void Update()
	{
		// Walks backwards so that RemoveAt(i) never shifts entries not yet visited this pass.
		for (int i = this.gems.Count - 1; i >= 0; i--)
		{
			// The first frame of an entry only starts it, and its countdown begins next frame. A
			// 0.5 s animation at a deltaTime of 0.02 then takes about 25 further frames.
			if (this.gems[i].Delay == -1f)
			{
				this.OnFirstUpdate(i);
			}
			else
			{
				Match3GUIGemsChangeState.GUIGemNewState guigemNewState = this.gems[i];
				// GUIGemNewState is a class, so changing the local reference changes the listed
				// entry.
				guigemNewState.Delay -= Time.deltaTime;
				if (guigemNewState.Delay <= 0f)
				{
					if (guigemNewState.LoopedState != string.Empty)
					{
						this.SetState(i, guigemNewState.LoopedState, WrapMode.Loop);
					}
					else
					{
						guigemNewState.Gem.go.SetActive(false);
						guigemNewState.Gem.pooled = true;
					}
					// The entry is removed even when a looping state was set. The gem keeps
					// looping on its own after the action forgets it.
					this.gems.RemoveAt(i);
				}
			}
		}
		// An action created with an empty list finishes on its first Update.
		if (this.gems.Count < 1)
		{
			this.OnFinish();
		}
	}

	/// <summary>
	/// Skips the remaining countdowns and applies each entry's end state at once: the looping
	/// state, or hiding and pooling. It then finishes.
	/// </summary>
	public void ImmediateFinish()
	{
		for (int i = this.gems.Count - 1; i >= 0; i--)
		{
			Match3GUIGemsChangeState.GUIGemNewState guigemNewState = this.gems[i];
			if (guigemNewState.LoopedState != string.Empty)
			{
				this.SetState(i, guigemNewState.LoopedState, WrapMode.Loop);
			}
			else
			{
				guigemNewState.Gem.go.SetActive(false);
				guigemNewState.Gem.pooled = true;
			}
			this.gems.RemoveAt(i);
		}
		this.OnFinish();
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void OnFinish()
	{
		// The static reference is cleared only when it points to this instance, leaving any other
		// registered instance untouched.
		if (Match3GUIGemsChangeState.Instance == this)
		{
			Match3GUIGemsChangeState.Instance = null;
		}
		this.isDone = true;
	}

	public static Match3GUIGemsChangeState Instance;

	private bool isDone;

	private List<Match3GUIGemsChangeState.GUIGemNewState> gems;

	/// <summary>
	/// A mutable record of one gem's planned animation. Text starts empty, and Delay must be set to
	/// -1 before use so the entry starts.
	/// </summary>
	public class GUIGemNewState
	{
		public Match3GemGUI Gem
		{
			get
			{
				return this.gem;
			}
			set
			{
				this.gem = value;
			}
		}

		public string OnceState
		{
			get
			{
				return this.onceState;
			}
			set
			{
				this.onceState = value;
			}
		}

		public string LoopedState
		{
			get
			{
				return this.loopedState;
			}
			set
			{
				this.loopedState = value;
			}
		}

		public float Delay
		{
			get
			{
				return this.delay;
			}
			set
			{
				this.delay = value;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		private Match3GemGUI gem;

		private string onceState;

		private string loopedState;

		private float delay;

		private string text = string.Empty;
	}
}
