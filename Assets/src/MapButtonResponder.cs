/*
 * Turns pointer events on a 2D-collider object into click, hold and hold-release callbacks that
 * carry buttonID. OnPointerDown records the time and position. OnDrag marks a drag after the
 * pointer moves more than 40 pixels, and fires hold once after 0.3 s without dragging. OnPointerUp
 * fires click or hold-release unless a drag happened. Hold is checked only in OnDrag, so a press
 * that produces no drag events never fires it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent (typeof(BoxCollider2D))]
public class MapButtonResponder : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler {
	public string buttonID;
	
	private const float c_holdWait = 0.3f;
	private const float c_moveOffset = 40f;

	private bool m_ignoreMouse;
	private Action<string> m_onMouseClick;
	private Action<string> m_onMouseHold;
	private Action<string> m_onMouseHoldRealese;

	private bool m_mouseDown;
	private bool m_mouseHold;
	private Vector2 m_mousePosition = Vector2.zero;
	private bool m_isDrag;
	/// <summary>
	/// Time.time at press; the hold threshold is measured from this.
	/// </summary>
	private float m_pressTime;

	public bool ignoreMouse
	{
		get { return m_ignoreMouse; }
		set { m_ignoreMouse = value; }
	}

	public Action<string> onMouseClick
	{
		get { return m_onMouseClick; }
		set { m_onMouseClick = value; }
	}

	public Action<string> onMouseHold
	{
		get { return m_onMouseHold; }
		set { m_onMouseHold = value; }
	}

	public Action<string> onMouseHoldRealese
	{
		get { return m_onMouseHoldRealese; }
		set { m_onMouseHoldRealese = value; }
	}

    /// <summary>
    /// Invokes with buttonID, or does nothing when no handler is set.
    /// </summary>
    private void CallAction (Action<string> action)
    {
        if(action != null)
            action(buttonID);
    }

	private void OnDestroy()
	{
		onMouseClick = null;
		onMouseHold = null;
		onMouseHoldRealese = null;
	}

	#region EventSystems

	public void OnPointerDown (PointerEventData eventData) {
        
		if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
			return;

		if (!ignoreMouse) {
		    m_pressTime = Time.time;
			m_mousePosition = Input.mousePosition;
			m_mouseDown = true;
		}
	}

	public void OnDrag (PointerEventData eventData) {
        
		if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
			return;

		if (!ignoreMouse && m_mouseDown) {
			Vector2 pos = Input.mousePosition;
			// Once set, the drag flag stays set until pointer up; for example, moving 50 pixels
			// from the press point marks a drag.
			if (!m_isDrag && (Vector2.Distance (m_mousePosition, pos) > c_moveOffset))
				m_isDrag = true;

		    float dt = Time.time - m_pressTime;
			if (!m_isDrag && !m_mouseHold && (dt > c_holdWait)) {
				m_mouseHold = true;
				CallAction (m_onMouseHold);
			}
				
			// A drag that starts after a hold ends the hold with a release callback.
			if (m_isDrag && m_mouseHold) {
				m_mouseHold = false;
				CallAction (m_onMouseHoldRealese);
			}
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
        
		// Blocked input still resets the gesture, so the next press starts fresh, but no callback
		// fires.
		if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked) {
			m_mouseDown = false;
			m_isDrag = false;
			m_mouseHold = false;
			return;
		}

		if (!ignoreMouse && m_mouseDown) {
			// A release after a drag fires nothing.
			if (!m_isDrag) {
				if (m_mouseHold) {
					m_mouseHold = false;
					CallAction(m_onMouseHoldRealese);
				} else {
					CallAction(m_onMouseClick);
				}
			} else {
				m_isDrag = false;
			}

			m_mouseDown = false;
		}
	}

	#endregion
}
