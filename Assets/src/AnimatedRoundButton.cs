/*
 * Runs the base animation, then hands Tweener.ScaleTo four 0.1-long scale steps: squash to 0.9 by
 * 1.1, back to 1, stretch to 1.075 by 0.95, back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Weldano.View.Tween;

public class AnimatedRoundButton : AnimatedButton
{
	protected override void DoAnimate ()
	{
		base.DoAnimate ();
		var animationDatasForScale = new List<TweenToData> {
			new TweenToData(new Vector3(0.9f, 1.1f, 1f), 0.1f, 0, null),
			new TweenToData(new Vector3(1f, 1f, 1f), 0.1f, 0, null),
			new TweenToData(new Vector3(1.075f, 0.95f,1f), 0.1f, 0, null),
			new TweenToData(new Vector3(1f, 1f,1f), 0.1f, 0, null), 
		};
		
		Tweener.ScaleTo(transform, animationDatasForScale);
	}
}
