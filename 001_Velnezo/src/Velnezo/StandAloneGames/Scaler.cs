using System;
using System.Collections;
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

        public event Action ScaleCompleted;

        public void StartScale()
        {
            StartScale(defaultFrames);
        }

        public void StartScale(Keyframe[] frames)
        {
            StopScale();
            originalScale = transform.localScale;
            isScaling = true;
            StartCoroutine(Scale(new AnimationCurve(frames), frames[frames.Length - 1].time));
        }

        public void StopScale()
        {
            StopAllCoroutines();
            if (isScaling)
                transform.localScale = originalScale;
            isScaling = false;
        }

        private IEnumerator Scale(AnimationCurve curve, float duration)
        {
            float time = 0f;
            while (time < duration)
            {
                time += Time.deltaTime;
                transform.localScale = originalScale * curve.Evaluate(time);
                yield return null;
            }
            isScaling = false;
            ScaleCompleted.InvokeSelf();
        }
    }
}
