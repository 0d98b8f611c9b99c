/*
 * Each Fade call toggles all AnimationPlayers under this object between fully transparent and
 * fully opaque, waiting delay then blending over time in a coroutine. A level pause freezes both
 * the delay and the blend. Calls made while a fade runs are ignored.
 */
using UnityEngine;
using System.Collections;

public class FadeComponent : BaseComponent
{
	private bool isFading;
	private bool isFaded;
	private Braredex.SWF.AnimationPlayer[] meshRenderer;
	private Color startColor;
	private float targetOpacity;
	private bool paused;
	private bool isInited;

	public override void Init()
	{
		// The guard keeps the level-state subscription to one.
		if (!isInited) {
			meshRenderer = transform.GetComponentsInChildren<Braredex.SWF.AnimationPlayer>();
			LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
			isInited = true;
		}
	}

	private void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.CardPlaying) {
			paused = false;
		}
		if (state == LevelState.CardPaused) {
			paused = true;
		}
	}

	void OnDestroy()
	{
		LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
	}

	public bool IsFading
	{
		get { return isFading; }
	}

	public bool IsFaded
	{
		get { return isFaded; }
	}

	private void InitFadeColors()
	{
		// The first fade goes out (target 0), the next back in (target 1).
		isFaded = !isFaded;
		targetOpacity = isFaded ? 0f : 1f;
	}

	public void Fade(float time, float delay)
	{
		if (!isInited) {
			Init();
		}
		if (isFading) { return; }
		InitFadeColors();
		isFading = true;
		StartCoroutine(StartFade(time, delay));
	}

	private IEnumerator StartFade(float time, float delay)
	{
		float delayAccumulatedTime = 0f;
		float accumulatedTime = 0f;
		while (delayAccumulatedTime <= delay) {
			if (!paused) {
				delayAccumulatedTime += Time.deltaTime;
			}
			yield return null;
		}
		while (accumulatedTime <= time) {
			if (!paused) {
				accumulatedTime += Time.deltaTime;
				foreach (Braredex.SWF.AnimationPlayer renderer1 in meshRenderer) {
					// Example: time 2 and 0.5 elapsed while fading out gives opacity 0.75.
					renderer1.Opacity = isFaded ? 1f - accumulatedTime / time : accumulatedTime / time;
				}
			}
			yield return null;
		}
		// Setting the target at the end gives an exact final opacity after the last frame's step.
		foreach (Braredex.SWF.AnimationPlayer renderer1 in meshRenderer) {
			renderer1.Opacity = targetOpacity;
		}
		isFading = false;
		yield return null;
	}
}
