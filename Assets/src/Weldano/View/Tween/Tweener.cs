/*
 * Extension methods that start and stop tweens on a transform by reusing or adding a TweenUtils
 * component on its GameObject. Scale and move tweens are tracked in separate dictionaries keyed by
 * transform, so starting a new tween of one kind stops the running one of that kind. Each
 * registered component's Finished event is handled here, which drops its entry once it completes
 * or is destroyed.
 */
namespace Weldano.View.Tween
{
    using System.Collections.Generic;
    using UnityEngine;

    public static class Tweener
    {
        static Dictionary<Transform, TweenUtils> scaleTweens = new Dictionary<Transform, TweenUtils>();
        static Dictionary<Transform, TweenUtils> moveTweens = new Dictionary<Transform, TweenUtils>();

        public static void ScaleTo(this Transform obj, List<TweenToData> tweenToDatas)
        {
            CreateTween(scaleTweens, obj).ScaleTo(obj, tweenToDatas);
        }

        public static void MoveTo(this Transform obj, List<TweenToData> tweenToDatas)
        {
            CreateTween(moveTweens, obj).MoveTo(obj, tweenToDatas);
        }

        public static void MoveTo(this Transform obj, TweenToData tweenToData)
        {
            var tweenToDatas = new List<TweenToData>() { tweenToData };
            CreateTween(moveTweens, obj).MoveTo(obj, tweenToDatas);
        }

        /// <summary>
        /// Stops through one dictionary per call: the scale entry if there is one, otherwise the move
        /// entry.
        /// </summary>
        public static void StopTween(this Transform obj, bool isNeedToReset)
        {
            if (scaleTweens.ContainsKey(obj))
                RemoveTween(obj, scaleTweens, isNeedToReset);

            else if (moveTweens.ContainsKey(obj))
                RemoveTween(obj, moveTweens, isNeedToReset);
        }

        static void RemoveTween(Transform obj, Dictionary<Transform, TweenUtils> tweenes, bool isNeedToReset)
        {
            Remove(tweenes, obj);

            // The reset sets localScale to one whichever dictionary the entry came from.
            if (isNeedToReset)
                obj.localScale = Vector3.one;
        }

        static void RemoveTween(TweenUtils tweenUtils, Dictionary<Transform, TweenUtils> tweenes)
        {
            tweenUtils.Finished -= OnTweenFinished;
            tweenes.Remove(tweenUtils.KeyTransform);
        }

        static TweenUtils CreateTween(Dictionary<Transform, TweenUtils> tweenes, Transform obj)
        {
            if (tweenes.ContainsKey(obj))
                Remove(tweenes, obj);

            TweenUtils tweenUtils = null;
            var existingTweenUtils = obj.gameObject.GetComponent<TweenUtils>();
            // A GameObject gets at most one TweenUtils from here, so scale and move tweens on the
            // same transform share that component.
            tweenUtils = existingTweenUtils ?? obj.gameObject.AddComponent<TweenUtils>();

            tweenUtils.KeyTransform = obj;
            tweenes.Add(obj, tweenUtils);
            tweenUtils.Finished += OnTweenFinished;

            return tweenUtils;
        }

        static void Remove(Dictionary<Transform, TweenUtils> tweenes, Transform obj)
        {
            // Unity's equality makes a destroyed component compare equal to null, so the
            // unsubscribe and Stop are skipped for it.
            if (tweenes[obj] != null)
            {
                // Unsubscribing before CreateTween re-adds the handler keeps the reused component
                // from being subscribed twice.
                tweenes[obj].Finished -= OnTweenFinished;
                tweenes[obj].Stop();

                // Stop halts every tween on the shared component, so the other kind's entry goes too.
                var others = tweenes == scaleTweens ? moveTweens : scaleTweens;
                if (others.ContainsKey(obj) && others[obj] == tweenes[obj])
                {
                    others[obj].Finished -= OnTweenFinished;
                    others.Remove(obj);
                }
            }

            tweenes.Remove(obj);
        }

        /// <summary>
        /// Checks the scale dictionary first, unless the scale still runs beside a move (so it was
        /// the move that finished); one Finished event removes the component from only one
        /// dictionary.
        /// </summary>
        static void OnTweenFinished(TweenUtils tweenUtils)
        {
            if (scaleTweens.ContainsKey(tweenUtils.KeyTransform) && !(tweenUtils.IsScaling && moveTweens.ContainsKey(tweenUtils.KeyTransform)))
                RemoveTween(tweenUtils, scaleTweens);

            else if (moveTweens.ContainsKey(tweenUtils.KeyTransform))
                RemoveTween(tweenUtils, moveTweens);
        }
    }
}
