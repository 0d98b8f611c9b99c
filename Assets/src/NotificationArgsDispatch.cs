using System;

/// <summary>
/// A dispatch that was received: its type, the launch type and the content versions.
/// </summary>
public class NotificationArgsDispatch : EventArgs
{
	public readonly string dispatchType;
	public readonly LaunchType launchType;
	public readonly int contentVersion;
	public readonly int prevContentVersion;
	public readonly string error;

	public NotificationArgsDispatch(string dispatchType, LaunchType launchType, int contentVersion, int prevContentVersion, string error)
	{
		this.dispatchType = dispatchType;
		this.launchType = launchType;
		this.contentVersion = contentVersion;
		this.prevContentVersion = prevContentVersion;
		this.error = error;
	}
}
