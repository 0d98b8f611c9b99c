/*
 * Makes the object jump onto other objects along an arc of two straight halves, as a single jump
 * or as a sequence. Touch input on the parent card is paused while any jump is running and resumes
 * when the last one ends. Level state changes pause the motion. Jumps run as coroutines that share
 * startPoint, targetPoint, the sequence index and the block counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpComponent : BaseComponent
{
	public float heightMult = 1.0f;
	public float widthMult = 1.0f;

	bool paused;
	Vector3 startPoint;
	Vector3 targetPoint;
	Vector3 centerPoint;
	float inDelay;

	/// <summary>
	/// The total length of each jump in seconds, split evenly between going up and coming down.
	/// </summary>
	float moveTime = 0.3f;

	/// <summary>
	/// This is -1 when no sequence is running; otherwise it is the index of the current step in
	/// jumpSteps.
	/// </summary>
	int jumpIndex = -1;
	GameObject[] jumpSteps;
	List<TouchComponent> touchComponents = new List<TouchComponent>();
	Rect cachedRect;

	/// <summary>
	/// Counts the jumps that are running, so that jumps which overlap keep input blocked until the
	/// last one ends.
	/// </summary>
	int inputBlockCounter;

	void Start()
	{
		var swf = GetComponent<SwfWrapper>();
		cachedRect = swf.LocalContentRect;
		InitTouchComponents();
		LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
		if (!swf.IsPlaying)
			paused = true;
	}

	void InitTouchComponents()
	{
		// Needs a CardComponent on the parent and shares its touch list.
		touchComponents = gameObject.transform.parent.GetComponent<CardComponent>().touchComponents;
	}

	public void HoldTouchActivity()
	{
		foreach(var touch in touchComponents)
		{
			touch.Pause();
		}
	}

	public void RestoreTouchActivity()
	{
		foreach(var touch in touchComponents)
		{
			touch.UnPause();
		}
	}

	void OnDestroy()
	{
		LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.CardPlaying)
			paused = false;

		if (state == LevelState.CardPaused)
			paused = true;
	}

	public GameObject FindTargetObject(string senderId)
	{
		// Searches the parent's hierarchy for an entity with this id and returns null if none
		// matches.
		EntityComponent[] items = transform.parent.GetComponentsInChildren<EntityComponent>();
		foreach(EntityComponent component in items)
		{
			if (component.entity.id == senderId)
				return component.gameObject;
		}
		return null;
	}

	void PerformNextJump()
	{
		jumpIndex++;
		// если это не первый элемент последовательности, то нет смысла делать задержку (так как анимация на нём уже закончилась)
		if (jumpIndex != 0) {
			inDelay = 0;
		}
		if (jumpIndex < jumpSteps.Length)
        {
			StartCoroutine(Jump(jumpSteps[jumpIndex], inDelay));
		}
        else
        {
			// At the end of the steps the sequence state is reset, so a later call can start a new
			// sequence.
			jumpSteps = null;
			jumpIndex = -1;
		}
	}

	public void PerformJump(GameObject sender, float delay = 0.0f)
	{
		StartCoroutine(Jump(sender, delay));
	}

	[CalledFromLua]
	public void PerformSeveralJumps(GameObject[] sender, float delay = 0.0f)
	{
		// A call made while a sequence is running keeps the current steps and starts its next
		// step.
		if (jumpIndex == -1)
			jumpSteps = sender;
		inDelay = delay;
		PerformNextJump();
	}

	IEnumerator Jump(GameObject sender, float delay)
	{
		if (inputBlockCounter < 1)
        {
			HoldTouchActivity();
		}
		inputBlockCounter++;
		yield return new WaitForSeconds(delay);

		Rect senderRect = sender.GetComponent<SwfWrapper> ().LocalContentRect;

		startPoint = transform.localPosition;
		// Lands on the target's horizontal center (scaled by widthMult) and at its top (scaled by
		// heightMult), corrected by this object's own rect y.
		targetPoint = new Vector3(
			sender.transform.localPosition.x + senderRect.width/2.0f*widthMult,
			sender.transform.localPosition.y + senderRect.yMax * heightMult - cachedRect.y,
			startPoint.z);
		
		float time = moveTime / 2, startTime;
		startTime = Time.time;
		centerPoint = (startPoint + targetPoint) / 2.0f;
		// The peak is at the midpoint in x, 65 units above the higher of the two endpoints.
		centerPoint.y = Mathf.Max (startPoint.y, targetPoint.y) + 65;
		while (Time.time - startTime < time)
		{
			if (!paused)
			{
				float t = (Time.time - startTime) / time;
				var currentPosition = Vector3.Lerp(startPoint, centerPoint, t);
				transform.localPosition = currentPosition;
			}
			else
				startTime += Time.deltaTime;
			yield return null;
		}
		
		// Snapping to the exact point removes any overshoot or undershoot from the last frame.
		transform.localPosition = centerPoint;
		startTime = Time.time;
		while (Time.time - startTime < time)
		{
			if (!paused)
			{
				var currentPosition = Vector3.Lerp(centerPoint, targetPoint, (Time.time - startTime) / time);
				transform.localPosition = currentPosition;
			}
			else
				startTime += Time.deltaTime;
			yield return null;
		}

		transform.localPosition = targetPoint;

		inputBlockCounter--;

		if (inputBlockCounter < 1)
        {
			RestoreTouchActivity();
		}

		// When a sequence is running, the end of each jump starts the next step.
		if (jumpIndex != -1)
        {
			PerformNextJump();
		}
	}

	void OnDrawGizmos()
	{
		// Draws the last jump's two halves in the editor.
		Gizmos.color = Color.red;
		Gizmos.DrawLine (startPoint, centerPoint);
		Gizmos.DrawLine (centerPoint, targetPoint);
	}
}
