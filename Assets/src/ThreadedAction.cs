using System;
using System.Collections;
using System.Threading;

/// <summary>
/// Runs an action on a worker thread at once; a coroutine can wait for it with WaitForComplete.
/// An exception in the action is logged and ends the wait.
/// </summary>
public class ThreadedAction
{
	private volatile bool isDone;

	public ThreadedAction(Action action)
	{
		var thread = new Thread(() =>
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			isDone = true;
		});
		thread.IsBackground = true;
		thread.Start();
	}

	public IEnumerator WaitForComplete()
	{
		while (!isDone)
		{
			yield return null;
		}
	}
}
