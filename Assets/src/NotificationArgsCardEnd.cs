using System;

/// <summary>
/// How a card ended.
/// </summary>
public class NotificationArgsCardEnd : EventArgs
{
	public readonly CardEndStates state;

	public NotificationArgsCardEnd(CardEndStates state)
	{
		this.state = state;
	}
}
