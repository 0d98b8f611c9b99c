/*
 * Keeps inactive balls in lists keyed by color so shots can reuse them instead of creating new
 * ones. PoolObject hides a ball and files it under its color. GetObject takes the first pooled
 * ball of the requested color, or creates one through logic.CreateBall. Init must run first,
 * because it sets logic and creates the parent object that new balls are placed under.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleBallPool : BaseComponent
{
	private Transform cachedTransform;
	private BubbleNumberLogic logic;

	/// <summary>
	/// Keyed by BubbleBall.color. A list is created the first time a ball of that color is pooled.
	/// </summary>
	public Dictionary<int, List<BubbleBall>> poolObjects = new Dictionary<int, List<BubbleBall>>();

	public void Init(BubbleNumberLogic logic)
	{
		this.logic = logic;
		GameObject obj = new GameObject("BallsPool");
		cachedTransform = obj.transform;
		cachedTransform.parent = logic.cachedTransform;
	}

	private BubbleBall NewBall(int index)
	{
		BubbleBall ball = logic.CreateBall(index);
		ball.gameObject.transform.parent = cachedTransform;
		return ball;
	}

	public void PoolObject(BubbleBall ball)
	{
		var color = ball.color;
		ball.wrapper.ApplyTexture(null);
		ball.gameObject.SetActive(false);
		if (!poolObjects.ContainsKey(color))
		{
			poolObjects[color] = new List<BubbleBall>();
		}
		poolObjects[color].Add(ball);
	}

	private void PlayIdleLabel(BubbleBall ball)
	{
		var colorName = logic.settings.colors[ball.color];
		var idleLabel = "BubbleUp " + colorName + " " + "idle";
		ball.gameObject.SetActive(true);
		ball.Animation.Play(idleLabel);
		ball.Animation.IsLooped = true;
		ball.Animation.IsPlaying = true;
	}

	public BubbleBall GetObject(Vector3 position, int index, bool isActive = false)
	{
		BubbleBall ball = null;
		if (poolObjects.ContainsKey(index) && poolObjects[index].Count > 0)
		{
			ball = poolObjects[index][0];
			poolObjects[index].RemoveAt(0);
			// Reused balls come back with the looping idle animation; newly created ones get no
			// idle call here.
			PlayIdleLabel(ball);
		}
		else
		{
			ball = NewBall(index);
		}
		// isActive makes the returned ball logic.currentBall, the ball the sling forwards touches
		// to.
		if (isActive)
		{
			logic.currentBall = ball;
		}
		ball.cashedTransform.localPosition = position;

		return ball;
	}
}
