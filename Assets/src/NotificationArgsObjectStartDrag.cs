using System;
using UnityEngine;

/// <summary>
/// The screen position where a drag started.
/// </summary>
public class NotificationArgsObjectStartDrag : EventArgs
{
	public readonly Vector2 position;

	public NotificationArgsObjectStartDrag(Vector2 position)
	{
		this.position = position;
	}
}
