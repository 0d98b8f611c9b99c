/*
 * Re-raises EventSystem pointer down and up on this object as C# events that carry the object
 * itself. The empty default delegates let the events fire with no subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class PointerComponent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Action<GameObject> PointerDown = delegate { };
    public event Action<GameObject> PointerUp = delegate { };

    public void OnPointerDown(PointerEventData eventData)
    {
        PointerDown(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUp(gameObject);
    }
}
