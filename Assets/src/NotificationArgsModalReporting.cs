using System;

/// <summary>
/// A modal that was opened or closed.
/// </summary>
public class NotificationArgsModalReporting : EventArgs
{
	public readonly string modalType;
	public readonly bool isOpen;

	public NotificationArgsModalReporting(string modalType, bool isOpen)
	{
		this.modalType = modalType;
		this.isOpen = isOpen;
	}
}
