/*
 * Turns the first touch's movement into at most one swipe direction per gesture and broadcasts it
 * through a static event shared by all instances. Each instance also listens to that event, keeps
 * the last direction and draws it as a GUI label.
 */
using UnityEngine;
using System;

public class MiniGestureRecognizer : MonoBehaviour
{
    private bool swiping = false;
    private bool eventSent = false;

    #region Enums
    public enum SwipeDirection
    {
        Up,
        Down,
        Right,
        Left
    }
    #endregion

    public SwipeDirection c;
    #region Events
    public static event Action<SwipeDirection> Swipe;
    #endregion

    private Vector2 lastPosition;

	void Start ()
    {
        Swipe += MiniGestureRecognizer_Swipe;
	}

    void MiniGestureRecognizer_Swipe(SwipeDirection obj)
    {
        c = obj;
    }

    void OnDestroy()
    {
        Swipe -= MiniGestureRecognizer_Swipe;
    }

    void OnGUI()
    {
        GUILayout.Label(c.ToString());
    }
	
	void Update ()
    {
        // With no touches the flags are left unchanged; they reset only on a frame where the first
        // touch stays still.
        if (Input.touchCount == 0)
            return;

        // A gesture starts on the first moving frame, and its position is the origin for the
        // delta; a frame without movement ends the gesture and allows the next swipe.
        if (Math.Abs(Input.GetTouch(0).deltaPosition.sqrMagnitude)>0.001f)
        {
            if (!swiping)
            {
                swiping = true;
                lastPosition = Input.GetTouch(0).position;
            }
            else
            {
                if (!eventSent && Swipe != null)
                {
                    Vector2 delta = Input.GetTouch(0).position - lastPosition;


                    // The larger axis wins and ties go vertical; for example a delta of (30, -50)
                    // gives Down.
                    if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    {
                        if (delta.x > 0)
                            Swipe(SwipeDirection.Right);
                        else
                            Swipe(SwipeDirection.Left);
                    }
                    else
                    {
                       
                        if (delta.y > 0)
                            Swipe(SwipeDirection.Up);
                        else
                            Swipe(SwipeDirection.Down);


                    }

                    eventSent = true;
                }
            }
        }
        else
        {
            swiping = false;
            eventSent = false;

        }
	}


}
