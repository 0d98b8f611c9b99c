using System;
using UnityEngine;

/// <summary>
/// The world position where a drag stopped, and whether the object was hidden.
/// </summary>
public class NotificationArgsObjectStopDrag : EventArgs
{
	public readonly Vector3 position;
	public readonly bool hided;

	public NotificationArgsObjectStopDrag(Vector3 position, bool hided)
	{
		this.position = position;
		this.hided = hided;
	}
}
