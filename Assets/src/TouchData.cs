/*
 * Pairs a Unity Touch with a stored last position vector.
 */
using UnityEngine;

public class TouchData
{
	public Touch currentTouch;
	public Vector2 lastPosition;
}
