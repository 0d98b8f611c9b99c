/*
 * Runs step-by-step scale or position animations on one transform as coroutines on this component.
 * A caller such as Tweener starts ScaleTo or MoveTo with a list of steps. Each step waits its
 * delay, interpolates from wherever the transform is at that moment to the step's target, then
 * runs the step callback. Finished is raised when all steps end, when StopWithEvent is called, or
 * when the component is destroyed, so the owner can drop its bookkeeping.
 */
namespace Weldano.View.Tween
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class TweenUtils : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler, and outside code can only add or remove handlers, so the
        /// null checks below always pass.
        /// </summary>
        public event Action<TweenUtils> Finished = (a) => { };

        public bool IsPlaying;

        /// <summary>
        /// True from ScaleTo until its steps end, so Tweener can tell a finished move from a
        /// finished scale on the shared component.
        /// </summary>
        public bool IsScaling;

        public string Id;

        /// <summary>
        /// The transform this component was registered under; Tweener uses it as the dictionary key
        /// when Finished fires.
        /// </summary>
        public Transform KeyTransform;

        void OnDestroy()
        {
            // Raising Finished here lets Tweener remove its entry rather than keep pointing at a
            // destroyed component.
            StopWithEvent();
        }

        public void Stop()
        {
            IsPlaying = false;
            // Halts every coroutine on this component, including a scale and a move running
            // together, without raising Finished.
            StopAllCoroutines();
        }

        public void StopWithEvent()
        {
            if (Finished != null)
                Finished(this);

            Stop();
        }

        public void ScaleTo(Transform target, List<TweenToData> tweenScaleToDatas)
        {
            IsPlaying = true;
            IsScaling = true;
            StartCoroutine(ScaleToRoutine(target, tweenScaleToDatas));
        }

        public void MoveTo(Transform target, List<TweenToData> tweenScaleToDatas)
        {
            IsPlaying = true;
            StartCoroutine(MoveToRoutine(target, tweenScaleToDatas));
        }

        /// <summary>
        /// Each step lerps localScale from its value at step start to StepVector by the fraction t
        /// / StepTime. Example: StepTime 0.1 at about 0.016 s per frame takes around seven frames,
        /// then the scale is snapped to StepVector exactly. A StepTime of 0 or less skips the loop
        /// and snaps at once.
        /// </summary>
        private IEnumerator ScaleToRoutine(Transform target, List<TweenToData> tweenToDatas)
        {
            float t = 0;

            foreach (var tweenToData in tweenToDatas)
            {
                yield return new WaitForSeconds(tweenToData.StepDelay);

                t = 0;
                var startScale = target.localScale;

                while (t < tweenToData.StepTime)
                {
                    target.localScale = Vector3.Lerp(startScale, tweenToData.StepVector, t / tweenToData.StepTime);
                    t += Time.deltaTime;

                    yield return null;
                }

                target.localScale = tweenToData.StepVector;

                if (tweenToData.OnStepCompleted != null)
                    tweenToData.OnStepCompleted(target);

                // Leaves one extra frame between the callback and the next step's delay.
                yield return null;
            }

            IsPlaying = false;
            IsScaling = false;

            if (Finished != null)
                Finished(this);
        }

        private IEnumerator MoveToRoutine(Transform target, List<TweenToData> tweenToDatas)
        {
            float t = 0;

            foreach (var tweenToData in tweenToDatas)
            {
                yield return new WaitForSeconds(tweenToData.StepDelay);

                t = 0;
                // Uses world position rather than local, so StepVector here is a world-space
                // target.
                Vector3 startPos = target.position;

                while (t < tweenToData.StepTime)
                {
                    target.position = Vector3.Lerp(startPos, tweenToData.StepVector, t / tweenToData.StepTime);
                    t += Time.deltaTime;

                    yield return null;
                }

                target.position = tweenToData.StepVector;

                if (tweenToData.OnStepCompleted != null)
                    tweenToData.OnStepCompleted(target);

                yield return null;
            }

            IsPlaying = false;
            
            if (Finished != null)
                Finished(this);
        }
    }
}
