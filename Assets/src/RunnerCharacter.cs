/*
 * Moves the hero between the two lanes and plays its reaction animations. Jump alternates up and
 * down by platformHeight, lerping over checkJumpTime in a coroutine that stalls while RunnerLogic
 * is paused. EndJump then snaps the hero to the target and resumes running. An item hit plays a
 * right or wrong clip and holds isInCollisionState for the clip's length. Whichever of the jump or
 * the hit clip finishes last calls Run again.
 */
using UnityEngine;
using System.Collections;

public class RunnerCharacter : Runner
{
	private Transform cachedTransform;

	private const float checkJumpTime = 0.35f;
	private Vector3 startPoint;
	private Vector3 endPoint;

	private bool isInCollisionState;
	private bool isJumping;
	private Coroutine jumpCoroutine;

	private float platformHeight = 310;
	private bool jumpUp = true;

	private void Awake()
	{
		cachedTransform = transform;
	}

	public override void Run()
	{
		if((customEntity != null) && !RunnerLogic.Instance.IsGameOver())
		{
			// While the tutorial is on, the run loop only starts at tutorial step 1.
			if(RunnerLogic.Instance.TutorialCounter == 1 || !RunnerLogic.Instance.TutorialOn)
			customEntity.SetState("run", WrapMode.Loop, false, true, true);
		}
	}

	#region level
	public void Jump()
	{
		// Taps during a jump are ignored until EndJump clears the flag.
		if(!isJumping)
		{
			startPoint = cachedTransform.localPosition;

			isJumping = true;
			if(jumpUp)
			{
				endPoint = startPoint + new Vector3(0, platformHeight);
				customEntity.SetState("up", WrapMode.Once, false, true, true);
			}
			else
			{
				endPoint = startPoint + new Vector3(0, -platformHeight);
				customEntity.SetState("down", WrapMode.Once, false, true, true);
			}
			// The first jump rises 310 units and the next one drops 310, returning the hero to the
			// starting lane.
			jumpUp = !jumpUp;

			jumpCoroutine = StartCoroutine(StartJump());
		}
	}


	public void OnItemCollision(bool right)
	{
		if(right)
		{
			customEntity.SetState("right", WrapMode.Once, false, true, true);
		}
		else
		{
			customEntity.SetState("wrong", WrapMode.Once, false, true, true);
		}

		StartCoroutine(StartOnItemCollision());
	}

	private IEnumerator StartOnItemCollision()
	{
		float time = customEntity.GetCurrentLabelDuration();
		float accumulatedTime = 0;

		isInCollisionState = true;

		// Paused frames add no time, so the hold lasts the clip's real playing time.
		while(accumulatedTime < time)
		{
			if(!RunnerLogic.Instance.paused)
				accumulatedTime += Time.deltaTime;

			yield return null;
		}
		yield return null;

		isInCollisionState = false;
		if(!isJumping)
			Run();
	}

	public void OnGameOver(bool success)
	{
		if(isJumping) { StopCoroutine(jumpCoroutine); isJumping = false; }

		// The hero is snapped back to the configured start, whichever lane it was on.
		cachedTransform.localPosition = RunnerLogic.Instance.settings.characterPosition;
		if(success)
		{
			customEntity.SetState("finish_success", WrapMode.Once, false, true, true);
		}
		else
		{
			customEntity.SetState("finish_fail", WrapMode.Once, false, true, true);
		}
	}

	private IEnumerator StartJump()
	{
		float time = checkJumpTime;
		float accumulatedTime = 0;

		isInCollisionState = false;
		while(accumulatedTime < time)
		{
			if(!RunnerLogic.Instance.paused && !RunnerLogic.Instance.IsGameOver())
			{
				Vector3 currentPosition = Vector3.Lerp(startPoint, endPoint, accumulatedTime/time);
				// z is kept from the current transform, so only x and y follow the lerp.
				cachedTransform.localPosition = new Vector3(currentPosition.x, currentPosition.y, cachedTransform.localPosition.z);
				accumulatedTime += Time.deltaTime;
			}
			yield return null;
		}
		yield return null;
		EndJump();
	}

	private void EndJump()
	{
		isJumping = false;
		if(!RunnerLogic.Instance.IsGameOver())
		{
			// Time is added after each lerp step, so the last step stays below 1; this snap lands
			// the hero exactly on the target.
			cachedTransform.localPosition = endPoint;
			if(!isInCollisionState)
			{
			Run();
		}
	}
	}
	#endregion
}
