/*
 * A selectable answer button with a color and shape index and its own tinter. A touch is ignored
 * while the button is locked. Otherwise the touch locks every button, plays a click sound and a
 * squash-and-stretch tween, and raises Clicked with this button.
 */
using System;
using UnityEngine;

public class SpaceShooterButton : PlayableComponent, ITouchResponsable
{
    public int ColorIndex;
    public int ShapeIndex;
    public SpaceButtonTinter tinter;

    private SpaceShooterLogic logic;
    private Transform cachedTransform;

    /// <summary>
    /// Starts with an empty handler, so the event is never null when it is raised.
    /// </summary>
    public event Action<SpaceShooterButton> Clicked = (a) => { };

    /// <summary>
    /// Buttons start locked and respond only after the buttons controller unlocks them.
    /// </summary>
    private bool isLocked = true;

    public void Init (int color, int shape, SpaceShooterLogic logic)
    {
        ColorIndex = color;
        ShapeIndex = shape;
        this.logic = logic;

        cachedTransform = transform;
        tinter = gameObject.AddComponent<SpaceButtonTinter> ();
        tinter.Init (logic);
    }

    public void SetLock (bool lockStatus)
    {
        isLocked = lockStatus;
    }

    public void OnTouchBeginAction (Vector2 position)
    {
        if ( isLocked ) {
            return;
        }

        // All buttons are locked on the first accepted touch, so only one answer goes through
        // until they are unlocked again.
        logic.buttonsController.LockButtons ();
        logic.soundPlayer.Play ("click_shape", false, 0f, false);
        Tween ();
        Clicked.InvokeSelf (this);
    }

    private void Tween ()
    {
        // Four 0.1 s scale steps, 0.4 s in total: stretch tall, return to normal, squash wide,
        // return to normal.
        var unfolding = new Weldano.View.Tween.TweenToData (new Vector3(0.9f, 1.1f, 1.0f), 0.1f);
        var unfolded = new Weldano.View.Tween.TweenToData (new Vector3(1.0f, 1.0f, 1.0f), 0.1f);
        var foldingFirst = new Weldano.View.Tween.TweenToData (new Vector3(1.075f, 0.95f, 1.0f), 0.1f);
        var folded = new Weldano.View.Tween.TweenToData (new Vector3(1.0f, 1.0f, 1.0f), 0.1f);

        var tweenData = new System.Collections.Generic.List<Weldano.View.Tween.TweenToData>
        {
            unfolding,
            unfolded,
            foldingFirst,
            folded
        };

        Weldano.View.Tween.Tweener.ScaleTo (cachedTransform, tweenData);
    }

    /// <summary>
    /// Only the touch start matters; move and end touches are ignored.
    /// </summary>
    public void OnTouchAction (Vector2 position)
    {
    }

    public void OnTouchEndedAction (bool flag, Vector2 position)
    {
    }
}
