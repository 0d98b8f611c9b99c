using UnityEngine;

// LinearMovementComponent for objects built by the custom games: the settings are given by the owner,
// and SetPauseObject really freezes the object where it is.
public class PseudoLinearMovement : LinearMovementComponent
{
    public override void SetPauseObject(bool isPaused)
    {
        isMoving = !isPaused;
        pauseCounter = isPaused ? Mathf.Max(pauseCounter, 1) : 0;
    }
}
