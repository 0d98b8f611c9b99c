using System;
using UnityEngine;

/// <summary>
/// Watches the screen size and tells the cameras when it changes. Lives for the whole run.
/// </summary>
public class ResolutionManager : MonoBehaviour
{
	private static ResolutionManager instance;

	private int width;
	private int height;

	public event Action OnResolutionChanged;
	public event Action OnFrameChanged;

	public static ResolutionManager Instance
	{
		get
		{
			Create();
			return instance;
		}
	}

	public static void Create()
	{
		if (instance != null)
		{
			return;
		}
		var go = new GameObject("ResolutionManager");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<ResolutionManager>();
	}

	private void Awake()
	{
		width = Screen.width;
		height = Screen.height;
	}

	private void Update()
	{
		if (Screen.width == width && Screen.height == height)
		{
			return;
		}
		width = Screen.width;
		height = Screen.height;
		OnResolutionChanged.InvokeSelf();
		OnFrameChanged.InvokeSelf();
	}
}
