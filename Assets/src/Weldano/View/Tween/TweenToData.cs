/*
 * Describes one tween step: the target vector, how long to interpolate, how long to wait before
 * starting, and an optional callback that receives the transform when the step ends.
 */
namespace Weldano.View.Tween
{
    using System;
    
    using UnityEngine;

    public class TweenToData
    {
        public Vector3 StepVector = new Vector3();
        
        public float StepTime;
        
        public float StepDelay;

        public Action<Transform> OnStepCompleted = (a) => { };

        public TweenToData(){}
        
        public TweenToData(Vector3 stepVector, float stepTime, float stepDelay = 0f, Action<Transform> onStepCompleted = null)
        {
            StepVector = stepVector;
            StepTime = stepTime;
            StepDelay = stepDelay;
            // This is null when no callback is passed, which is why both tween routines null-check
            // it.
            OnStepCompleted = onStepCompleted;
        }
    }
}
