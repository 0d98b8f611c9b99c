/*
 * Draws one diagonal stroke of an X centered on the target's content rect; Manager pairs a forward
 * and a backward instance to form the cross. RecalcPoints rebuilds the stroke when the center
 * moves, and Update passes that result to the inherited drawing.
 */
using UnityEngine;

namespace Braredex.Tutorial
{
    public class HighlightCross : Highlight
    {
        private const float kTotalDuration = 1.2f;
        private const float kCrossSize = 50.0f;
        private const int kPointsPerSegment = 32;

        private GameObject targetObject;
        private bool isForward;

        private float baseXCache;
        private float baseYCache;

        public void StartWithObject(GameObject targetObject, bool isForward)
        {
            if (!Init(targetObject))
            {
                return;
            }

            this.targetObject = targetObject;
            this.isForward = isForward;
            
            RecalcPoints(true);
        }

        private bool RecalcPoints(bool force)
        {
            float baseX = 0.0f;
            float baseY = 0.0f;
            Manager.Instance.GetAnimationProperties(targetObject, ref baseX, ref baseY);

            const float kMaxOffset = 0.001f;

            // The stroke is rebuilt on the forced first call or when either center coordinate
            // moves more than 0.001.
            if (force || Mathf.Abs(baseX - baseXCache) > kMaxOffset || Mathf.Abs(baseY - baseYCache) > kMaxOffset)
            {
                baseXCache = baseX;
                baseYCache = baseY;

                lineRenderer.SetWidth(12, 12);

                // The forward stroke runs for 0.6 seconds; the other stroke waits 0.6 seconds
                // through startingDelay within a 1.2 second total.
                if (isForward)
                {
                    totalDuration = kTotalDuration * 0.5f;
                }
                else
                {
                    startingDelay = kTotalDuration * 0.5f;
                    totalDuration = kTotalDuration;
                }
                
                calculatedPoints = new Vector3[kPointsPerSegment];

                // There are 32 points spaced 50/32 = 1.5625 apart, so the offsets run from -25 to
                // 23.4375.
                float startX = -kCrossSize * 0.5f;
                float stepX = kCrossSize / kPointsPerSegment;

                if (isForward)
                {
                    for (int i = 0; i < kPointsPerSegment; ++i)
                    {
                        float curOffset = startX + i * stepX;
                        // Equal x and y offsets give the lower-left to upper-right diagonal; the
                        // other branch negates y to run from upper-left to lower-right.
                        calculatedPoints[i] = new Vector3(baseX + curOffset, baseY + curOffset);
                    }
                }
                else
                {
                    for (int i = 0; i < kPointsPerSegment; ++i)
                    {
                        float curOffset = startX + i * stepX;
                        calculatedPoints[i] = new Vector3(baseX + curOffset, baseY - curOffset);
                    }
                }

                return true;
            }

            return false;
        }
        
        private void Update()
        {
            bool recalculated = RecalcPoints(false);
            PrecalculatedPointsUpdate(recalculated);
        }
    }
}
