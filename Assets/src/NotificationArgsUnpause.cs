using System;

/// <summary>
/// Seconds spent away from the app.
/// </summary>
public class NotificationArgsUnpause : EventArgs
{
	public readonly double timeout;

	public NotificationArgsUnpause(double timeout)
	{
		this.timeout = timeout;
	}
}
