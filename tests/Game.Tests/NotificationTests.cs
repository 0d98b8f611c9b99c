/*
 * Checks that a statistics log is delivered to NotificationCenter observers of ON_LOG, and that an
 * observer destroyed before the log is not called. Listener records the arguments it last received
 * and how many calls it got.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NotificationTests
{
	private class Listener : MonoBehaviour
	{
		public NotificationArgsLog received;
		public int count;

		public void OnLog(Notification notification)
		{
			received = notification.GetArgs<NotificationArgsLog>();
			count++;
		}
	}

	private static void InitEngine()
	{
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Host.Runner.FindRoot());
	}

	[Fact]
	public void StatisticsLogReachesObserver()
	{
		InitEngine();
		Listener listener = new GameObject("listener").AddComponent<Listener>();
		NotificationCenter.Instance.AddObserver(listener, listener.OnLog, NotificationName.ON_LOG);

		Debug.LogStatistics("disk full");

		// Exactly one delivery per log call, carrying the message text and LogType.Log.
		Assert.Equal(1, listener.count);
		Assert.Equal("disk full", listener.received.message);
		Assert.Equal(LogType.Log, listener.received.type);
	}

	[Fact]
	public void DestroyedObserverIsSkipped()
	{
		InitEngine();
		Listener destroyed = new GameObject("destroyed").AddComponent<Listener>();
		Listener alive = new GameObject("alive").AddComponent<Listener>();
		NotificationCenter.Instance.AddObserver(destroyed, destroyed.OnLog, NotificationName.ON_LOG);
		NotificationCenter.Instance.AddObserver(alive, alive.OnLog, NotificationName.ON_LOG);
		Object.Destroy(destroyed.gameObject);
		// Object.Destroy takes effect at the end of the frame, so one frame runs before the log.
		EngineHost.Frame();

		Debug.LogWarningStatistics("slow network");

		// The destroyed listener is never called, but the live one still gets its single call.
		Assert.Equal(0, destroyed.count);
		Assert.Equal(1, alive.count);
	}
}
