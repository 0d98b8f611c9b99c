/*
 * Base for bodies that fly toward the hero. It drives a one-shot movement component, checks the
 * distance to the hero's position every frame, and calls Splash once it is closer than 215 units.
 * Derived classes react in Splash and set isCollided.
 */
using UnityEngine;

public class SpaceMovingBody : BaseComponent
{
    public Transform cachedTransform;

    protected bool isCollided;

    protected PseudoLinearMovement movement;
    private MovementSettings movementSettings;

    private SpaceShooterLogic logic;

    public void Init (MovementSettings settings, SpaceShooterLogic logic)
    {
        this.logic = logic;
        movement = gameObject.AddComponent<PseudoLinearMovement> ();
        movementSettings = settings;
        movement.settings = movementSettings;
        // Movement runs once per EnableMovement call, which resets the collided state before
        // moving.
        movement.MoveOnce = true;
    }

    public void EnableMovement ()
    {
        isCollided = false;
        Move ();
    }

    private void Move ()
    {
        movement.CustomizeMovementSettings ();
        movement.Move ();
    }

    private void Update ()
    {
        CheckCollision ();
    }

    protected void CheckCollision ()
    {
        // After a collision, the distance check stops until EnableMovement clears the flag.
        if ( isCollided ) {
            return;
        }
        // Compares this object's local position with the configured hero position, so both are
        // expected to be in the same space.
        float distance = Vector2.Distance (cachedTransform.localPosition, logic.settings.weldanoPosition);
        if ( distance < 215f ) {
            Splash ();
        }
    }

    public virtual void Splash ()
    {
    }
}
