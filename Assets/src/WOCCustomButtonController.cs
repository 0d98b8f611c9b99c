using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Custom button controller.
/// </summary>
public class WOCCustomButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Raises the pointer down event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (CameraSwipeZoomComponent.Instance != null)
        {
            CameraSwipeZoomComponent.Instance.SetMapBlocker(true);
        }
    }

    /// <summary>
    /// Raises the pointer up event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (CameraSwipeZoomComponent.Instance != null)
        {
            CameraSwipeZoomComponent.Instance.SetMapBlocker(false);
        }
    }
}
