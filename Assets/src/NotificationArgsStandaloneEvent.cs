using System;

/// <summary>
/// An action in a standalone game: game name, event type, action and active time.
/// </summary>
public class NotificationArgsStandaloneEvent : EventArgs
{
	public readonly string name;
	public readonly string type;
	public readonly string action;
	public readonly float activeTime;

	public NotificationArgsStandaloneEvent(string name, string type, string action, float activeTime)
	{
		this.name = name;
		this.type = type;
		this.action = action;
		this.activeTime = activeTime;
	}
}
