using UnityEngine;

/// <summary>
/// Catmull-Rom path through the given points. t runs from 0 at the first point to 1 at the last
/// one (back at the first when the path is closed), each segment taking an equal share of t.
/// </summary>
public class SplineMovement
{
	private Vector2[] points;
	private bool isClosed;

	public void InitSplineSettings(Vector2[] points, bool isClosed)
	{
		this.points = points;
		this.isClosed = isClosed;
	}

	public Vector3 Interpolate(float t)
	{
		int segments = isClosed ? points.Length : points.Length - 1;
		float position = Mathf.Clamp01(t) * segments;
		int i = Mathf.Min((int)position, segments - 1);
		float u = position - i;
		Vector2 p0 = Point(i - 1), p1 = Point(i), p2 = Point(i + 1), p3 = Point(i + 2);
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
	}

	private Vector2 Point(int index)
	{
		int count = points.Length;
		return isClosed ? points[(index % count + count) % count] : points[Mathf.Clamp(index, 0, count - 1)];
	}
}
