/*
 * Plays the character's reaction labels through a LabelSwitcher. Success picks "success_0" or
 * "success_1" at random, since the integer Random.Range excludes 2; fail uses "fail_0", or
 * "fail_1" when final. A final label plays on its own, and any other label is followed by
 * "default".
 */
using Braredex.SWF;
using UnityEngine;

public class BubbleWeldanoController : BaseComponent
{
	private AnimationPlayer animation;
	private LabelSwitcher   labelSwitcher;
	public  AnimationPlayer Animation
	{
		// Finds the first AnimationPlayer among the children on first use and caches it.
		get { return animation ?? (animation = GetComponentInChildren<AnimationPlayer>()); }
	}
	public void Init(CustomEntityComponent entity, BaseCustomLogic logic)
	{
		labelSwitcher = gameObject.AddComponent<LabelSwitcher>();
		labelSwitcher.Init(entity, logic);
	}

	public void PlaySuccess(bool final = false)
	{
		var randomCircus = Random.Range(0, 2);
		var label = "success_" + randomCircus;
		PerformSwitch(label, final);
	}

	public void PlayFail(bool final = false)
	{
		var label = final ? "fail_1" : "fail_0";
		PerformSwitch(label, final);
	}

	private void PerformSwitch(string label, bool final)
	{
		if (final)
			labelSwitcher.SwitchLabel(label, false);
		else
		{
			var seq = new System.Collections.Generic.List<string> { label, "default"};
			labelSwitcher.SwitchLabels(seq, true);
		}
	}
}
