/*
 * Moves the chasing rival along x according to the share of stars earned, and plays its run and
 * finish animations. Each UpdatePosition starts a coroutine that lerps from the current spot to
 * the new target, pausing with RunnerLogic. Init must supply settings before the first update.
 */
using UnityEngine;
using System.Collections;

public class RunnerEnemy : Runner
{
	private RunnerSettings settings;

	private Vector3 startPos;
	private Vector3 endPos;
	private float time;
	private Coroutine moveCoroutine;

	public bool isMoving;

	public void Init(RunnerSettings settings)
	{
		this.settings = settings;
	}

	public override void Run()
	{
		if(customEntity != null)
		{
			customEntity.SetState("run", WrapMode.Loop, false, true, true);
		}
	}

	public void UpdatePosition(int successStarsCount, int starsCount)
	{
		// With 12 stars and 3 earned, percent is 0.75, so the target x is 100 + 260*0.75 = 295 and
		// the move takes 2.25 s. With every star earned, time is 0 and the rival jumps straight to
		// enemyPosition. starsCount must be positive.
		float percent = 1 - (successStarsCount/(float)starsCount);

		startPos = gameObject.transform.localPosition;
		endPos = new Vector3(settings.enemyPosition.x + settings.enemyRunDistance * percent,
				             settings.enemyPosition.y,
				             settings.enemyPosition.z);
		time = 3 * percent;
		if(moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
		}
		moveCoroutine = StartCoroutine(MoveEnemy());
	}

	private IEnumerator MoveEnemy()
	{
		float accumulatedTime = 0;

		isMoving = true;
		while(accumulatedTime < time)
		{
			if(!RunnerLogic.Instance.paused)
			{
				Vector3 currentPosition = Vector3.Lerp(startPos, endPos, accumulatedTime/time);
				accumulatedTime += Time.deltaTime;

				gameObject.transform.localPosition = currentPosition;
			}
			yield return null;
		}
		// Snaps to the exact target, which the lerp never quite reaches.
		gameObject.transform.localPosition = endPos;
		isMoving = false;
		yield return null;
	}

	public void OnGameOver(bool success)
	{
		if(success)
		{
			customEntity.SetState("finish_success", WrapMode.Once, false, true, true);
		}
		else
		{
			customEntity.SetState("finish_fail", WrapMode.Once, false, true, true);
		}
	}
}
