using UnityEngine;

/// <summary>
/// A MonoBehaviour that looks up its transform and game object once.
/// </summary>
public class OptimizedMonoBehaviour : MonoBehaviour
{
	private Transform cachedTransform;
	private GameObject cachedGameObject;

	public new Transform transform
	{
		get { return cachedTransform ?? (cachedTransform = base.transform); }
	}

	public new GameObject gameObject
	{
		get { return cachedGameObject ?? (cachedGameObject = base.gameObject); }
	}
}
