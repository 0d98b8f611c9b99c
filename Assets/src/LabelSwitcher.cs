/*
 * Init must run before any switch, since the coroutine reads the entity and logic it stores. Each
 * SwitchLabels call stops any running sequence and starts a new one, so the latest call replaces
 * the earlier one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Plays the entity's states one after another, holding while the game logic is paused.
public class LabelSwitcher : MonoBehaviour
{
	private CustomEntityComponent entity;
	private BaseCustomLogic logic;

	public void Init(CustomEntityComponent entity, BaseCustomLogic logic)
	{
		this.entity = entity;
		this.logic = logic;
	}

	public void SwitchLabel(string label, bool loop, float delay = 0f)
	{
		SwitchLabels(new List<string> { label }, loop, delay);
	}

	public void SwitchLabels(List<string> labels, bool loopLast, float delay = 0f)
	{
		StopAllCoroutines();
		StartCoroutine(PlayLabels(labels, loopLast, delay));
	}

	private IEnumerator PlayLabels(List<string> labels, bool loopLast, float delay)
	{
		// The delay counts down only on unpaused frames; with zero delay and no pause the loop is
		// skipped.
		while (delay > 0f || logic.Paused)
		{
			if (!logic.Paused)
				delay -= Time.deltaTime;
			yield return null;
		}
		for (int i = 0; i < labels.Count; i++)
		{
			bool last = i == labels.Count - 1;
			// Only the last label can loop.
			entity.SetState(labels[i], last && loopLast ? WrapMode.Loop : WrapMode.Once);
			if (last)
				yield break;
			yield return null;
			while (entity.wrapper.IsPlaying || logic.Paused)
				yield return null;
		}
	}
}
