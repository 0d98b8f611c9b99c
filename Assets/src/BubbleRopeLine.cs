/*
 * Models a straight segment by its midpoint, its length and its angle in degrees; BubbleSlingRope
 * uses these to place, stretch and rotate each rubber strip.
 */
using UnityEngine;

public class BubbleRopeLine
{
	private Vector3 startPoint;
	private Vector3 endPoint;
	private Vector3 middlePoint;

	public BubbleRopeLine(Vector3 startPoint, Vector3 endPoint)
	{
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		Vector3 bisector = endPoint - startPoint;
		middlePoint = (endPoint - bisector/2f);
	}

	public Vector3 GetPoint()
	{
		return middlePoint;
	}

	public float GetRotationDeg(bool right = false)
	{
		var angle = Mathf.Atan2(startPoint.y - endPoint.y, startPoint.x - endPoint.x) * Mathf.Rad2Deg;
		// Atan2 of start minus end points from the end toward the start; without the right flag,
		// 180 is added to point the other way.
		return right ? angle : angle + 180f;
	}

	public float GetDistance()
	{
		return Vector3.Distance(startPoint, endPoint);
	}
}
