/*
 * Holds a dot's cached transform, set by Init, and finds its child MeshRenderer lazily on first
 * use.
 */
using UnityEngine;

public class BubbleDot : BaseComponent
{
	public Transform cachedTransform;

	private MeshRenderer renderer;

	public MeshRenderer Renderer
	{
		get { return renderer ?? (renderer = gameObject.GetComponentInChildren<MeshRenderer>()); }
	}

	public void Init(Transform transform)
	{
		cachedTransform = transform;
	}
}
