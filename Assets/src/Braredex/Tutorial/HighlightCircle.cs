/*
 * Precomputes a slowly widening ellipse around the target's content rect and leaves the per-frame
 * drawing to the inherited PrecalculatedPointsUpdate.
 */
using UnityEngine;

namespace Braredex.Tutorial
{
    public class HighlightCircle : Highlight
    {
        private const float kDuration2T = 1f; // for 2 T
        private const int kSegmentsPerCircle = 64;
        private const float kTotal2TCount = 1.2f; // for 2 T

        public void StartWithObject(GameObject targetObject)
        {
            if (!Init(targetObject))
            {
                return;
            }

            lineRenderer.SetWidth(6, 12);

            // Twelve points beyond one full turn make the trace overlap its start by 12 of 64
            // steps, which is 67.5 degrees.
            int segmentsCount = kSegmentsPerCircle + 12;

            totalDuration = kTotal2TCount;

            calculatedPoints = new Vector3[segmentsCount];

            float segmment = 2.0f * Mathf.PI / (segmentsCount - 12);

            float currentAngle = 0.0f;
            float baseX = 0.0f;
            float baseY = 0.0f;
            // These fallback radii are kept only when the target has no EntityComponent; otherwise
            // half the content rect's size replaces them.
            float radiusX = 80.0f;
            float radiusY = radiusX + 15.0f;

            Manager.Instance.GetAnimationProperties(targetObject, ref baseX, ref baseY, ref radiusX, ref radiusY);

            for (int i = 0; i < segmentsCount; ++i)
            {
                // The radius grows by 15 over 3π of angle, so the last point (75 steps of π/32) is
                // about 11.7 wider and the ends do not coincide.
                float curRadiusX = radiusX + (radiusX + 15.0f - radiusX) * (currentAngle / (3.0f * Mathf.PI));
                float curRadiusY = radiusY + (radiusY + 15.0f - radiusY) * (currentAngle / (3.0f * Mathf.PI));

                calculatedPoints[i] = new Vector3(
                                            baseX + curRadiusX * Mathf.Cos(currentAngle),
                                            baseY + curRadiusY * Mathf.Sin(currentAngle));
                currentAngle += segmment;
            }
        }

        private void Update()
        {
            PrecalculatedPointsUpdate(false);
        }
    }
}
