using System;
using UnityEngine;

/// <summary>
/// Touch input of an entity. The card hands it a new finger whose start hits the entity
/// (StartClick); from then on it follows that finger each frame and passes the begin, moves and
/// end of the touch to the object's ITouchResponsable components and to its own events. A touch
/// cut short because the component or its object is disabled ends with fromHiding set.
/// isBlockInput is set while a touch is followed, so the level's buttons ignore presses meanwhile.
/// </summary>
public class TouchComponent : BaseComponent
{
	public static bool isBlockInput;

	public event Action<Vector2> OnTouchBegin;
	public event Action<Vector2> OnTouch;
	public event Action<bool, Vector2> OnTouchEnded;

	private int fingerId = -1;
	private Vector2 lastPosition;

	/// <summary>
	/// Hit test of a screen point against the object's animation; a paused component hits nothing.
	/// </summary>
	public bool CheckCollision(Vector2 position)
	{
		var wrapper = GetComponent<SwfWrapper>();
		return PauseCounter == 0 && wrapper != null && wrapper.IsCollide(Camera.main.ScreenToWorldPoint(position));
	}

	public void StartClick(int fingerId, Vector2 position)
	{
		this.fingerId = fingerId;
		lastPosition = position;
		isBlockInput = true;
		foreach (var responder in GetComponents<ITouchResponsable>())
		{
			responder.OnTouchBeginAction(position);
		}
		if (OnTouchBegin != null)
		{
			OnTouchBegin(position);
		}
	}

	private void Update()
	{
		if (fingerId < 0)
		{
			return;
		}
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId != fingerId)
			{
				continue;
			}
			lastPosition = touch.position;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				EndTouch(false);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				foreach (var responder in GetComponents<ITouchResponsable>())
				{
					responder.OnTouchAction(lastPosition);
				}
				if (OnTouch != null)
				{
					OnTouch(lastPosition);
				}
			}
			return;
		}
		EndTouch(false);
	}

	private void OnDisable()
	{
		if (fingerId >= 0)
		{
			EndTouch(true);
		}
	}

	private void EndTouch(bool fromHiding)
	{
		fingerId = -1;
		isBlockInput = false;
		foreach (var responder in GetComponents<ITouchResponsable>())
		{
			responder.OnTouchEndedAction(fromHiding, lastPosition);
		}
		if (OnTouchEnded != null)
		{
			OnTouchEnded(fromHiding, lastPosition);
		}
	}
}
