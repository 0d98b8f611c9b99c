/*
 * A callback contract for the begin, ongoing and end phases of a touch, each given a screen
 * position.
 */
using UnityEngine;

public interface ITouchResponsable
{
    /// <summary>
    /// Occurs when touch end.
    /// </summary>
    /// <param name="fromHiding">Sender is object (from where this event is)</param>
    /// <param name="position">Screen position of event</param>
    void OnTouchEndedAction(bool fromHiding, Vector2 position);
    void OnTouchAction(Vector2 position);
    void OnTouchBeginAction(Vector2 position);
}
