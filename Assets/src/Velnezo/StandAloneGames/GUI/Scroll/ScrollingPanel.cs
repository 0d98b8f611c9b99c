/*
 * Slides the panel along local X to a target, advancing one step per LateUpdate while canMove is
 * set. Move stores the speed, unlock point and curves and picks the target, then AllowMove starts
 * the run unless Locked is set. Locked clears at the unlock point, and MovingFinished fires when
 * progress t reaches 1.
 */
using System;
using UnityEngine;

namespace Velnezo.StandAloneGames.GUI.Scroll
{
    public class ScrollingPanel : OptimizedMonoBehaviour
    {
        [SerializeField] private float baseSpeed;
        [SerializeField] private float minXScrolPosition;
        [SerializeField] private float maxXScrolPosition;
        [SerializeField] private float valueToUnlock = 1f; 

        /// <summary>
        /// Progress of the current run; both curves are sampled at it and a value of 1 ends the
        /// run.
        /// </summary>
        private float t;
        private bool canMove;
        private float startX;
        private float xValue;
        
        [NonSerialized]
        public bool Locked;

        public event Action<ScrollingPanel> MovingFinished = a => { };

        private AnimationCurve positionCurve;
        private AnimationCurve speedCurve;

        private float moveToXValue;

        public void PauseMovement(bool isPaused)
        {
            canMove = isPaused;
        }

        private void LateUpdate()
        {
            if(!canMove)
                return;

            CalculatePositionAndMove();
            TryUnlock();
            CheckFinishMoving();
        }

        public void Move(MovingDirections direction, AnimationCurve positionCurve, AnimationCurve speedCurve, float speed = 0.5f, float unlockValue = 0.85f)
        {
            SetParameters(speed, unlockValue, positionCurve, speedCurve);

            // Right takes minXScrolPosition and Left takes maxXScrolPosition as the target; Center
            // is local X 0.
            switch (direction)
            {
                case MovingDirections.Center:
                    moveToXValue = 0;
                    break;
                case MovingDirections.Right:
                    moveToXValue = minXScrolPosition;
                    break;
                case MovingDirections.Left:
                    moveToXValue = maxXScrolPosition;
                    break;
            }

            AllowMove();
        }

        public void Move(float xToPosition, AnimationCurve positionCurve, AnimationCurve speedCurve, float speed = 0.5f, float unlockValue = 0.85f)
        {
            SetParameters(speed, unlockValue, positionCurve, speedCurve);
            moveToXValue = xToPosition;
            AllowMove();
        }
        
        private void CalculatePositionAndMove()
        {
            // Example: startX 100, target 0 and positionCurve(t) 0.25 give x = 100 + 0.25 * -100 =
            // 75. The position is set before t advances, so CheckFinishMoving settles the frame
            // that pushes t past 1.
            xValue = startX + positionCurve.Evaluate(t) * (moveToXValue - startX);
            transform.localPosition = new Vector3(xValue, transform.localPosition.y, transform.localPosition.z);
            
            // With speed 0.5 and a flat speed curve of 1, t grows 0.5 per second, so the run lasts
            // about 2 seconds.
            t += Time.smoothDeltaTime * baseSpeed * speedCurve.Evaluate(t);
        }

        private void TryUnlock()
        {
            // Clearing Locked here lets a new Move start before this run ends. With an unlockValue
            // above 1 it never clears, and later Move calls are ignored until Locked is reset from
            // outside.
            if (t >= valueToUnlock)
                Locked = false;
        }

        private void CheckFinishMoving()
        {
            if (t >= 1)
            {
                transform.localPosition = new Vector3(moveToXValue, transform.localPosition.y, transform.localPosition.z);
                canMove = false;
                MovingFinished.InvokeSelf(this);
            }
        }

        private void AllowMove()
        {
            // SetParameters and the target are written before this check, so a Move while Locked
            // still swaps the curves, speed and target of the running movement without restarting
            // it.
            if(Locked)
                return;
            
            Locked = true;
            t = 0;
            xValue = 0;
            startX = transform.localPosition.x;
            canMove = true;
        }

        private void SetParameters(float speed, float unclockValue, AnimationCurve positionCurve, AnimationCurve speedCurve)
        {
            baseSpeed = speed;
            valueToUnlock = unclockValue;
            this.positionCurve = positionCurve;
            this.speedCurve = speedCurve;
        }

        public enum MovingDirections
        {
            Center,
            Right,
            Left,
        }
    }
}
