/*
 * Passes drag events to a ScrollRect and, after each drag step, clamps its normalized position to
 * a small margin outside 0..1. This limits elastic overscroll to 6% horizontally and 5%
 * vertically. Awake binds the ScrollRect on the same GameObject if there is one; otherwise Init
 * must be called before any drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ElasticScrollCorrectorComponent : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	private ScrollRect scrollRect;
	private bool isScrollingNow;

	/// <summary>
	/// isScrollingNow makes OnDrag ignore drags that did not begin through this handler.
	/// </summary>
	void IBeginDragHandler.OnBeginDrag(PointerEventData data)
	{
		this.isScrollingNow = true;
		this.scrollRect.OnBeginDrag(data);
	}

	void IDragHandler.OnDrag(PointerEventData data)
	{
		if (!this.isScrollingNow)
		{
			return;
		}

		PointerEventData customData = data;
		this.scrollRect.OnDrag(customData);

		// For example, a horizontal position of 1.2 becomes 1.06.
		float normPositionX = Mathf.Clamp(this.scrollRect.horizontalNormalizedPosition, -0.06f, 1.06f);
		float normPositionY = Mathf.Clamp(this.scrollRect.verticalNormalizedPosition, -0.05f, 1.05f);

		this.scrollRect.verticalNormalizedPosition = normPositionY;
		this.scrollRect.horizontalNormalizedPosition = normPositionX;
		this.scrollRect.normalizedPosition = new Vector2(normPositionX, normPositionY);
	}

	void IEndDragHandler.OnEndDrag(PointerEventData data)
	{
		this.isScrollingNow = false;
		this.scrollRect.OnEndDrag(data);
	}

	private void Awake()
	{
		ScrollRect component = base.gameObject.GetComponent<ScrollRect>();
		if (component != null)
		{
			Init(component);
		}
	}


	/// <summary>
	/// Leaves the view centred on both axes.
	/// </summary>
	public void Init(ScrollRect scrollRect)
	{
		this.scrollRect = scrollRect;
		scrollRect.verticalNormalizedPosition = 1f;
		scrollRect.normalizedPosition = new Vector2(0.5f, 0.5f);
	}

}
