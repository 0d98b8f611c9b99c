/*
 * Lays pooled BubbleDot objects along a segment at fixed spacing, fades them by their order, and
 * returns them all to the pool in HideDots.
 */
using UnityEngine;
using System.Collections.Generic;

public class DottedLine
{
	private BubbleDotsPool dotsPool;
	private List<BubbleDot> dots = new List<BubbleDot>();

	public DottedLine(BubbleDotsPool pool, BubbleNumberLogic logic)
	{
		GameObject temp = new GameObject("DottedLine");
		temp.transform.parent = logic.cachedTransform;
		this.dotsPool = pool;
	}

	public void HideDots()
	{
		int count = dots.Count;
		for (int i = 0; i < count; i++)
			this.dotsPool.PoolObject(dots[i]);
		dots.Clear();
	}

	/// <summary>
	/// Dots go every 50 units from startPoint, excluding the start and the target; a length of 175
	/// gives dots at 50, 100 and 150. New dots are appended, so call HideDots before redrawing.
	/// Each dot gets a fixed z and is rotated to the line's angle.
	/// </summary>
	public void DrawDots(Vector3 startPoint, Vector3 currentTargetPoint)
	{
		float angle = Mathf.Atan2(currentTargetPoint.y - startPoint.y, currentTargetPoint.x - startPoint.x);
		float degrees = angle * Mathf.Rad2Deg;
		float magnitude = Vector3.Distance(startPoint, currentTargetPoint);
		float step = 50;
		for (float i = step; i < magnitude; i += step)
		{
			float posX = startPoint.x + i * Mathf.Cos(angle);
			float posY = startPoint.y + i * Mathf.Sin(angle);
			BubbleDot tempDot = this.dotsPool.GetObject();
			Transform dotTransform = tempDot.cachedTransform;
			dotTransform.localPosition = new Vector3(posX, posY, 1000f - 9f);
			dotTransform.localRotation = Quaternion.Euler(dotTransform.localEulerAngles.x, dotTransform.localEulerAngles.y, degrees);
			this.dots.Add(tempDot);
		}
	}

	/// <summary>
	/// Alpha falls with index, is halved below 0.5 and is zero below 0.2; with 4 dots it is 1,
	/// 0.75, 0.5 and 0.125.
	/// </summary>
	public void FadeDots()
	{
		int count = this.dots.Count;
		for (int i = 0; i < count; ++i)
		{
			float a = 1f - i / (float)count;
			if (a < 0.2f)
				a = 0f;
			else if (a < 0.5f)
				a /= 2f;

			this.dots[i].Renderer.material.color = new Color(0.2f, 0.4f, 0.8f, a);
		}

	}

}
