/*
 * Moves the player's bike between three lanes that share a y and differ in x. TryTurnLeft and
 * TryTurnRight ignore input while IsBusy is set, fire the static turnMade event with the target
 * lane, and start the MoveFromTo coroutine. That coroutine interpolates the position while tilting
 * the animation player's transform. When the move ends, it stores the lane directly, so no snap
 * event fires. It clears IsBusy at once if the state machine is in Moving, Jump or Sand, and
 * otherwise waits until it reaches Moving. Setting CurrentPositionOnRoad raises positionChanged,
 * which snaps the transform to that lane. Init must supply the animation player before any turn.
 */
using Braredex.SWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BikePlayerMovement : MonoBehaviour
{
    public static BikePlayerMovement Instance { get; private set; }

    /// <summary>
    /// Divides the speed to give a tilt rate: 700 / 4 = 175 degrees per second.
    /// </summary>
    private const float rotationCoef = 4.0f;

    public PositionsOnRoad currentPosition;
    private PositionsOnRoad nextPosition;

    private AnimationPlayer animationPlayer;

    /// <summary>
    /// All three lanes sit at y -350 and z -4. Only x changes: -155, 0 or 155.
    /// </summary>
    private readonly Vector3 rightPosition = new Vector3(155f, -350f, -4f);
    private readonly Vector3 centerPosition = new Vector3(0f, -350f, -4f);
    private readonly Vector3 leftPosition = new Vector3(-155f, -350f, -4f);

    public PositionsOnRoad CurrentPositionOnRoad
    {
        get { return currentPosition; }
        set
        {
            // Assigning the same lane raises no event, so the transform is not snapped.
            if (currentPosition == value)
                return;
            currentPosition = value;
            if (positionChanged != null)
            {
                positionChanged(currentPosition);
            }
        }
    }

    private event Action<PositionsOnRoad> positionChanged;
    /// <summary>
    /// Fires when a turn starts, carrying the target lane, before the movement completes.
    /// </summary>
    public static event Action<PositionsOnRoad> turnMade;

    public static bool IsBusy { get; set; }    

    public enum PositionsOnRoad
    {
        Right,
        Center,
        Left
    }

    public enum TurnSide
    {
        Right,
        Left
    }

    public void Awake()
    {
        Instance = this;
        // currentPosition starts at its enum default, Right. Setting Center on the next line
        // therefore counts as a change, and the handler snaps the bike to centerPosition.
        positionChanged += OnPositionChanged;
        CurrentPositionOnRoad = PositionsOnRoad.Center;
        nextPosition = PositionsOnRoad.Center; 
        IsBusy = false;
    }

    public void Init(AnimationPlayer animationPlayer)
    {
        this.animationPlayer = animationPlayer; 
    }

    private void OnPositionChanged(PositionsOnRoad position)
    {
        switch (position)
        {
            case PositionsOnRoad.Center:
                transform.position = centerPosition;
                break;

            case PositionsOnRoad.Right:
                 transform.position = rightPosition;
                break;

            case PositionsOnRoad.Left:
                transform.position = leftPosition;
                break;
        }
    }

    public void TryTurnLeft()
    {
        if (IsBusy)
            return;        

        // From the Left lane there is no turn further left, so nothing moves and no event fires.
        switch (CurrentPositionOnRoad)
        {
            case PositionsOnRoad.Center:
                MakeTurn(centerPosition, leftPosition, PositionsOnRoad.Left, false);
                if (turnMade != null)
                {
                    turnMade(PositionsOnRoad.Left);
                }
                break;
            case PositionsOnRoad.Right:
                MakeTurn(rightPosition, centerPosition, PositionsOnRoad.Center, false);
                if (turnMade != null)
                {
                    turnMade(PositionsOnRoad.Center);
                }
                break;
        }
    }

    public void TryTurnRight()
    {
        if (IsBusy)
           return;        

        switch (CurrentPositionOnRoad)
        {
            case PositionsOnRoad.Center:
                MakeTurn(centerPosition, rightPosition, PositionsOnRoad.Right, isRight:true);
                if (turnMade != null)
                {
                    turnMade(PositionsOnRoad.Right);
                }
                break;
            case PositionsOnRoad.Left:
                MakeTurn(leftPosition, centerPosition, PositionsOnRoad.Center, isRight: true);
                if (turnMade != null)
                {
                    turnMade(PositionsOnRoad.Center);
                }
                break;
        }
    }

    public void ReturnToCurrentPosition()
    {
        // Calls the handler directly, because the setter would ignore an unchanged value.
        OnPositionChanged(currentPosition);
    }

    private void MakeTurn(Vector3 from, Vector3 to, PositionsOnRoad target, bool isRight)
    {
        // Stops any coroutine running on this component before the new move starts.
        StopAllCoroutines();
        StartCoroutine(MoveFromTo(transform, from, to, 700f, target, isRight, rotationCoef));
    }

    private IEnumerator MoveFromTo(Transform objectToMove, Vector3 a, Vector3 b, float speed, PositionsOnRoad position, bool isRight, float rotate = 0)
    {
        IsBusy = true;
        // With speed 700, a lane gap of 155 and a fixedDeltaTime of 0.02, step is about 0.0903.
        // The loop then runs 12 times, until t reaches about 1.084, and Lerp clamps the final
        // position to b.
        float step = (speed / (a - b).magnitude) * Time.fixedDeltaTime;
        float t = 0;
        while (t <= 1.0f)
        {
            t += step;
            objectToMove.position = Vector3.Lerp(a, b, t);
            // MakeTurn always passes rotationCoef, which is 4, so the tilt runs on every turn.
            if (rotate > 0)
                RotateWhileTurning(animationPlayer.transform, speed, isRight, rotate, t);
            yield return new WaitForFixedUpdate();
        }
        // The tilt builds up through repeated Rotate calls, so it is reset explicitly here.
        animationPlayer.transform.rotation = Quaternion.identity;
        // Writes the field and not the property, so positionChanged does not fire. The position is
        // then set exactly to b.
        currentPosition = position;
        objectToMove.position = b;

        if (BikePlayerStateMachine.Instance.CurrentState == BikePlayerStateMachine.States.Moving ||
            BikePlayerStateMachine.Instance.CurrentState == BikePlayerStateMachine.States.Jump ||
            BikePlayerStateMachine.Instance.CurrentState == BikePlayerStateMachine.States.Sand)
        {
            IsBusy = false;
        }
        else
        {
            // Checked once per frame. Until the state machine reaches Moving, IsBusy stays true
            // and turn requests are ignored.
            while (BikePlayerStateMachine.Instance.CurrentState != BikePlayerStateMachine.States.Moving)
            {
                yield return null;
            }
            IsBusy = false;
        }
    }

    /// <summary>
    /// occurs only to Instance of bike while switching track's position 
    /// rotates instance of the bike around the axis
    /// </summary>
    /// <param name="objectToMove"></param>
    /// <param name="speed"></param>
    /// <param name="isRight"></param>
    private void RotateWhileTurning(Transform objectToMove, float speed, bool isRight, float rotate, float t)
    {

        // Each fixed step rotates by 175 × 0.02 = 3.5 degrees. With the 12 steps traced in
        // MoveFromTo, 6 of them have t at or below 0.55, so the tilt rises to 21 degrees and the
        // remaining 6 steps bring it back to 0. A left turn tilts forward first, and a right turn
        // tilts back first.
        if (!isRight)
        {
            if (t <= 0.55f)
            {
                objectToMove.Rotate(Vector3.forward, (speed / rotate) * Time.fixedDeltaTime);
            }
            else if (t > 0.55f)
            {
                
                objectToMove.Rotate(Vector3.back, (speed / rotate) * Time.fixedDeltaTime);
            }
        }
        else
        {
            if (t <= 0.55f)
            {
                objectToMove.Rotate(Vector3.back, (speed / rotate) * Time.fixedDeltaTime);
            }
            else if (t > 0.55f)
            {
                objectToMove.Rotate(Vector3.forward, (speed / rotate) * Time.fixedDeltaTime);
            }
        }
    }

}
