using System;
using UnityEngine;

/// <summary>
/// One posted message: who sent it, who it is about, its name and its optional args.
/// </summary>
public class Notification
{
	private readonly EventArgs args;

	public Component sender { get; private set; }
	public Component reciever { get; private set; }
	public NotificationName name { get; private set; }

	public Notification(Component sender, Component reciever, NotificationName name, EventArgs args)
	{
		this.sender = sender;
		this.reciever = reciever;
		this.name = name;
		this.args = args;
	}

	/// <summary>
	/// Null when the notification carries no args of that type.
	/// </summary>
	public T GetArgs<T>() where T : EventArgs
	{
		return args as T;
	}
}
