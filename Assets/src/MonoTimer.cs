using System;
using UnityEngine;

/// <summary>
/// Raises onTick once a second of real time, for the whole run.
/// </summary>
public class MonoTimer : MonoBehaviour
{
	private static MonoTimer timer;

	private float elapsed;

	public event Action onTick;

	public static MonoTimer Timer
	{
		get
		{
			if (timer == null)
			{
				var go = new GameObject("MonoTimer");
				DontDestroyOnLoad(go);
				timer = go.AddComponent<MonoTimer>();
			}
			return timer;
		}
	}

	private void Update()
	{
		elapsed += Time.unscaledDeltaTime;
		if (elapsed < 1f)
		{
			return;
		}
		elapsed -= 1f;
		onTick.InvokeSelf();
	}
}
