/*
 * Shows a button sliding in from its scattered start place and tells listeners when it arrives.
 * Awake builds the two motion curves, adds a ScrollingPanel to the object and pushes the button
 * outward along x. Tint later asks the panel to scroll the button back to the x it had before that
 * push. The end of the panel's first finished move raises ButtonTinted once. Level state changes
 * are forwarded to the panel's pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Velnezo.StandAloneGames.GUI.Scroll;
using UnityEngine;

public class SpaceButtonTinter : BaseComponent
{
    /// <summary>
    /// Set in MoveOnStart, which Awake calls, so it is ready before Tint or MoveObject use it.
    /// </summary>
    private Transform cachedTransform;
    /// <summary>
    /// Local position from before the outward push, and the x that Tint scrolls back to.
    /// </summary>
    private Vector3 startPosition;

    private List<Vector3> targetPoints = new List<Vector3> ();
    private float accumulatedTime;
    private int moveCounter;

    /// <summary>
    /// Outward push factor: a button at local x 100 starts at 175 and x -40 starts at -70, so
    /// buttons left and right of the centre both move away from it.
    /// </summary>
    private float tintCoefficient = 1.75f;
    private float baseSpeed = 3.0f;
    private float unlockValue = 1.0f;

    private ScrollingPanel scroll;

    public event Action<SpaceButtonTinter> ButtonTinted;

    private AnimationCurve positionCurve;
    private AnimationCurve speedCurve;
    private SpaceShooterLogic logic;

    /// <summary>
    /// Stores the game logic whose Paused flag MoveObject checks; Awake does not need it.
    /// </summary>
    public void Init (SpaceShooterLogic logic)
    {
        this.logic = logic;
    }

    void Awake ()
    {
        // The position curve rises to 1.5 at time 0.75 and ends at 1, so the move passes its
        // target and settles back onto it.
        var p1 = new Keyframe (0.0f, 0.0f);
        var p2 = new Keyframe (0.75f, 1.5f);
        var p3 = new Keyframe (1, 1);

        // The speed curve falls from 1 to 0.1, so the move is fast at the start and slow at the
        // end.
        var s1 = new Keyframe (0, 1);
        var s2 = new Keyframe (0.55f, 0.35f);
        var s3 = new Keyframe (1, 0.1f);

        positionCurve = new AnimationCurve (p1, p2, p3);
        speedCurve = new AnimationCurve (s1, s2, s3);

        // The panel is added here, so Tint works only after Awake has run.
        scroll = gameObject.AddComponent<ScrollingPanel> ();
        scroll.MovingFinished += OnMoveEnd;

        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;

        MoveOnStart ();
    }

    void OnDestroy ()
    {
        if ( LevelLogic.Instance != null ) {
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        }
    }

    private void OnLevelStateChanged (LevelState state)
    {
        if ( state == LevelState.CardPlaying ) {
            scroll.PauseMovement (true);
        }
        if ( state == LevelState.CardPaused ) {
            scroll.PauseMovement(false);
        }
    }

    public void MoveOnStart ()
    {
        cachedTransform = transform;
        var tintPosition = cachedTransform.localPosition;

        // Recorded before the push, so startPosition keeps the unscaled place.
        startPosition = tintPosition;
        tintPosition.x *= tintCoefficient;
        cachedTransform.localPosition = tintPosition;
    }

    public void Tint ()
    {
        scroll.Move (startPosition.x, positionCurve, speedCurve, baseSpeed, unlockValue);
    }

    private IEnumerator MoveObject ()
    {
        var startPoint = cachedTransform.localPosition;
        var currentPosition = startPoint;
        var targetPoint = targetPoints[moveCounter];

        var distance = Vector3.Distance (startPoint, targetPoint);
        // The time grows with distance: 350 units take half a second.
        float moveTime = distance / 700f;

        while ( accumulatedTime < moveTime ) {
            // While paused, neither the position nor accumulatedTime changes, so the move resumes
            // where it stopped.
            if ( !logic.Paused ) {
                currentPosition = Vector3.Lerp (startPoint, targetPoint, accumulatedTime / moveTime);
                cachedTransform.localPosition = currentPosition;

                accumulatedTime += Time.deltaTime;
            }

            yield return null;
        }
    }

    private void OnMoveEnd (ScrollingPanel panel)
    {
        // The handler removes itself, so a later move of the same panel does not raise
        // ButtonTinted again.
        panel.MovingFinished -= OnMoveEnd;

        if ( ButtonTinted != null ) {
            ButtonTinted (this);
        }
    }
}
