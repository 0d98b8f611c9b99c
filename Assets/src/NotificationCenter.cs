using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message bus. Posting calls every observer of the name at once, in the order they were added.
/// Observers are mostly components; those that have been destroyed are dropped, since cards
/// rarely unsubscribe. An observer still handling a name is not handed that name again (a drop
/// zone's ON_RIGHT_DROP goes to the engine, which answers with the same name).
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter instance;

	private readonly Dictionary<NotificationName, List<KeyValuePair<object, Action<Notification>>>> observers =
		new Dictionary<NotificationName, List<KeyValuePair<object, Action<Notification>>>>();
	private readonly HashSet<KeyValuePair<object, NotificationName>> handling = new HashSet<KeyValuePair<object, NotificationName>>();

	public static NotificationCenter Instance
	{
		get { return instance ?? (instance = new NotificationCenter()); }
	}

	public void AddObserver(object observer, Action<Notification> action, NotificationName name)
	{
		List<KeyValuePair<object, Action<Notification>>> list;
		if (!observers.TryGetValue(name, out list))
		{
			observers[name] = list = new List<KeyValuePair<object, Action<Notification>>>();
		}
		list.Add(new KeyValuePair<object, Action<Notification>>(observer, action));
	}

	public void RemoveObserver(object observer, NotificationName name)
	{
		List<KeyValuePair<object, Action<Notification>>> list;
		if (observers.TryGetValue(name, out list))
		{
			list.RemoveAll(o => o.Key == observer);
		}
	}

	public void PostNotification(NotificationName name)
	{
		Post(null, name, null, null);
	}

	public void PostNotification(NotificationName name, EventArgs args)
	{
		Post(null, name, null, args);
	}

	public void PostNotification(Component sender, NotificationName name)
	{
		Post(sender, name, null, null);
	}

	public void PostNotification(Component sender, NotificationName name, EventArgs args)
	{
		Post(sender, name, null, args);
	}

	public void PostNotification(Component sender, NotificationName name, Component reciever)
	{
		Post(sender, name, reciever, null);
	}

	private void Post(Component sender, NotificationName name, Component reciever, EventArgs args)
	{
		List<KeyValuePair<object, Action<Notification>>> list;
		if (!observers.TryGetValue(name, out list))
		{
			return;
		}
		list.RemoveAll(o => IsDestroyed(o.Key));
		Notification notification = new Notification(sender, reciever, name, args);
		foreach (var observer in list.ToArray())
		{
			var handler = new KeyValuePair<object, NotificationName>(observer.Key, name);
			if (!IsDestroyed(observer.Key) && handling.Add(handler))
			{
				try { observer.Value(notification); }
				finally { handling.Remove(handler); }
			}
		}
	}

	/// <summary>
	/// True for a component or object that Unity has destroyed.
	/// </summary>
	private static bool IsDestroyed(object observer)
	{
		var unityObject = observer as UnityEngine.Object;
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}
}
