using System;

/// <summary>
/// A modal that was opened or answered: its type, where it was opened from, where it leads and
/// how it was answered.
/// </summary>
public class NotificationArgsModal : EventArgs
{
	public enum State
	{
		Unknown,
		Accepted,
		Rejected
	}

	public readonly string modalType;
	public readonly string source;
	public readonly string destination;
	public readonly State state;

	public NotificationArgsModal(string modalType, string source, string destination, State state)
	{
		this.modalType = modalType;
		this.source = source;
		this.destination = destination;
		this.state = state;
	}
}
