using System;
using UnityEngine;

/// <summary>
/// The project's log, which shadows UnityEngine.Debug. Every call goes to the engine log; the
/// Statistics forms of logs and warnings also post ON_LOG, so that ReportCenter reports them (it
/// records errors from the engine log itself).
/// </summary>
public static class Debug
{
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	/// <summary>
	/// Logs only when isEnabled is set, as with a class's own ENABLE_LOG switch.
	/// </summary>
	public static void Log(object message, bool isEnabled)
	{
		if (isEnabled)
		{
			UnityEngine.Debug.Log(message);
		}
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static void LogStatistics(object message)
	{
		Log(message);
		PostLog(message, LogType.Log);
	}

	public static void LogWarningStatistics(object message)
	{
		LogWarning(message);
		PostLog(message, LogType.Warning);
	}

	public static void LogErrorStatistics(object message)
	{
		LogError(message);
	}

	private static void PostLog(object message, LogType type)
	{
		NotificationCenter.Instance.PostNotification(NotificationName.ON_LOG, new NotificationArgsLog(Convert.ToString(message), type));
	}
}
