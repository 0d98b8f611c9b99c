/*
 * Recycles dots through one first-in first-out list. GetObject activates a pooled or newly created
 * dot, and PoolObject hides a dot for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleDotsPool : BaseComponent
{
	private Transform cachedTransform;
	private BubbleNumberLogic logic;
	public List<BubbleDot> poolObjects = new List<BubbleDot>();

	public void Init(BubbleNumberLogic logic)
	{
		this.logic = logic;
		GameObject obj = new GameObject("DotsPool");
		cachedTransform = obj.transform;
		cachedTransform.parent = logic.cachedTransform;
	}

	private BubbleDot NewDot()
	{
		BubbleDot dot = logic.CreateDot();
		// Relies on CreateDot returning a dot whose Init has already set cachedTransform.
		dot.cachedTransform.parent = cachedTransform;
		return dot;
	}

	public void PoolObject(BubbleDot dot)
	{
		dot.gameObject.SetActive(false);
		poolObjects.Add(dot);
	}

	public BubbleDot GetObject()
	{
		BubbleDot dot = null;
		if (poolObjects.Count > 0)
		{
			dot = poolObjects[0];
			poolObjects.RemoveAt(0);
		}
		else
		{
			dot = NewDot();
		}
		dot.gameObject.SetActive(true);
		return dot;
	}
}
