using System;

/// <summary>
/// An outgoing web link.
/// </summary>
public class NotificationArgsWebLink : EventArgs
{
	public readonly string url;

	public NotificationArgsWebLink(string url)
	{
		this.url = url;
	}
}
