using System;
using UnityEngine;

/// <summary>
/// A log line to be reported.
/// </summary>
public class NotificationArgsLog : EventArgs
{
	public readonly string message;
	public readonly LogType type;

	public NotificationArgsLog(string message, LogType type)
	{
		this.message = message;
		this.type = type;
	}
}
