using System;

/// <summary>
/// The stars won in the level that ended.
/// </summary>
public class NotificationArgsLevelEnd : EventArgs
{
	public readonly int stars;

	public NotificationArgsLevelEnd(int stars)
	{
		this.stars = stars;
	}
}
