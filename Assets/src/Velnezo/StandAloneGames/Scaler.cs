using System;
using UnityEngine;

namespace Velnezo.StandAloneGames
{
    /// <summary>
    /// Scales its object by the values of a curve of keyframes (time in seconds, scale factor of the
    /// original scale), then raises ScaleCompleted. StopScale restores the original scale.
    /// </summary>
    public class Scaler : MonoBehaviour
    {
        [SerializeField]
        private Keyframe[] defaultFrames =
        {
            new Keyframe(0f, 0f),
            new Keyframe(0.4f, 1.1f),
            new Keyframe(0.6f, 1f)
        };

        private Vector3 originalScale;
        private bool isScaling;
        private AnimationCurve curve;
        private float duration;
        private float time;

        public event Action ScaleCompleted;

        public void StartScale()
        {
            StartScale(defaultFrames);
        }

        public void StartScale(Keyframe[] frames)
        {
            StopScale();
            originalScale = transform.localScale;
            curve = new AnimationCurve(frames);
            duration = frames[frames.Length - 1].time;
            time = 0f;
            isScaling = true;
        }

        public void StopScale()
        {
            if (isScaling)
                transform.localScale = originalScale;
            isScaling = false;
        }

        /// <summary>
        /// Runs while the object is active, so a scale started just before the object is shown plays once it is.
        /// </summary>
        private void Update()
        {
            if (!isScaling)
                return;
            time += Time.deltaTime;
            transform.localScale = originalScale * curve.Evaluate(time);
            if (time < duration)
                return;
            isScaling = false;
            ScaleCompleted.InvokeSelf();
        }
    }
}
