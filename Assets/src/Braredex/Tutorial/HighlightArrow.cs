/*
 * Draws an animated arc from a source object to a target object, with a sprite arrow head riding
 * the growing tip. CalculatePositions reads content-rect centers and sets the timing and spline
 * knots. RebuildSpline turns the two ends into a raised five-point spline and samples it into
 * calculatedPoints. Update reveals those samples over time and loops after a pause, rebuilding
 * whenever either object moves.
 */
using System.Collections.Generic;
using MathNet.Numerics.Interpolation.Algorithms;
using UnityEngine;

namespace Braredex.Tutorial
{
    public class HighlightArrow : Highlight
    {
        private const float kDuration = 1f;
        private const int kSegmentsCount = 128;

        /// <summary>
        /// These parameter fractions are cut from the start and end of the spline, so sampling runs
        /// from 0.15 to 0.75 and the line keeps clear of both objects.
        /// </summary>
        private const float tPathStartSkip = 0.15f;
        private const float tPathEndSkip = 0.25f;

        private GameObject targetObject;
        private GameObject sourceObject;

        /// <summary>
        /// The arrow head is parented to the Manager and listed in its highlights, so
        /// RemoveAllHighlights destroys it separately from this component's object.
        /// </summary>
        private GameObject arrowHandler;

        private Vector3 targetPosAdd = new Vector3();
        private Vector3 sourcePosAdd = new Vector3();

        private Vector3 targetPosCache = new Vector3();
        private Vector3 sourcePosCache = new Vector3();

        private Vector3 prevSourcePosition;
        private float delayTimer;
        private float totalDelay;

        private List<Vector3> samplePoints = new List<Vector3>();
        private List<float> sampleValues = new List<float>();
        
        public void StartWithObject(GameObject targetObject, GameObject sourceObject)
        {
            if (!Init(targetObject))
            {
                return;
            }

            this.targetObject = targetObject;
            this.sourceObject = sourceObject;

            // This is forced so the knot list exists before the first RebuildSpline, which reads
            // it.
            CalculatePositions(true);
            RebuildSpline();

            arrowHandler = new GameObject("ArrowHead");
            arrowHandler.transform.parent = Manager.Instance.gameObject.transform;
            Manager.Instance.highlights.Add(arrowHandler);
            SpriteRenderer renderer = arrowHandler.AddComponent<SpriteRenderer>();

            // Takes a 32 by 32 region of the texture with a centered pivot at one pixel per world
            // unit.
            renderer.sprite = Sprite.Create(Resources.Load("Tutorial/arrow") as Texture2D, new Rect(0.0f, 0.0f, 32.0f, 32.0f), new Vector2(0.5f, 0.5f), 1.0f);
            renderer.sortingLayerName = "Foreground Tutorial";
            renderer.sortingOrder = 1;
        }

        private bool CalculatePositions(bool force)
        {
            // When an object has no EntityComponent its offset is left untouched, so the previous
            // value persists.
            Manager.Instance.GetAnimationProperties(targetObject, ref targetPosAdd.x, ref targetPosAdd.y);
            Manager.Instance.GetAnimationProperties(sourceObject, ref sourcePosAdd.x, ref sourcePosAdd.y);

            const float kMaxOffset = 0.001f;

            // This compares squared distances, so an offset must move more than about 0.03 units
            // to count.
            bool needRecalc = force || (targetPosAdd - targetPosCache).sqrMagnitude > kMaxOffset || (sourcePosAdd - sourcePosCache).sqrMagnitude > kMaxOffset;

            if (needRecalc)
            {
                targetPosCache = targetPosAdd;
                sourcePosCache = sourcePosAdd;

                lineRenderer.SetWidth(4, 10);

                totalDuration = kDuration;
                totalDelay = 0.3f;

                sampleValues.Clear();
                sampleValues.Add(0.0f);
                sampleValues.Add(0.2f);
                sampleValues.Add(0.5f);
                sampleValues.Add(0.8f);
                sampleValues.Add(1.0f);

                return true;
            }

            return false;
        }

        private void RebuildSpline()
        {
            prevSourcePosition = sourceObject.transform.position;
            prevPosition = target.transform.position;

            Vector3 sourcePos = sourceObject.transform.position + sourcePosAdd;
            sourcePos.z = 0.0f;

            Vector3 targetPos = target.transform.position + targetPosAdd;
            targetPos.z = 0.0f;

            // points calculation
            Vector3 pathVector = targetPos - sourcePos;

            float dist = pathVector.magnitude;

            // The middle points sit at 20, 50 and 80 percent of the path, lifted by 20, 30 and 20
            // percent of its length, which gives an upward arc. Example: source (0,0) and target
            // (100,0) give (20,20), (50,30) and (80,20).
            Vector3 point1 = sourcePos + 0.2f * pathVector + new Vector3(0.0f, dist * 0.2f); 
            Vector3 point2 = sourcePos + 0.5f * pathVector + new Vector3(0.0f, dist * 0.3f);
            Vector3 point3 = sourcePos + 0.8f * pathVector + new Vector3(0.0f, dist * 0.2f);

            // Spline building
            samplePoints.Clear();
            samplePoints.Add(sourcePos);
            samplePoints.Add(point1);
            samplePoints.Add(point2);
            samplePoints.Add(point3);
            samplePoints.Add(targetPos);

            CubicSplineInterpolation splineInterpolation = new CubicSplineInterpolation(sampleValues, samplePoints);

            if (calculatedPoints == null)
            {
                calculatedPoints = new Vector3[kSegmentsCount + 1];
            }

            float t = tPathStartSkip;
            // The remaining 0.6 of the parameter is spread over 128 steps of about 0.0047, so i =
            // 128 lands near t = 0.75.
            float step = (1.0f - (tPathStartSkip + tPathEndSkip)) / kSegmentsCount;

            for (int i = 0; i <= kSegmentsCount; ++i)
            {
                calculatedPoints[i] = splineInterpolation.Interpolate(t);
                t += step;
            }
        }

        public void Update()
        {
            if (target != null)
            {
                bool force = CalculatePositions(false);

                force |= (prevPosition != target.transform.position || prevSourcePosition != sourceObject.transform.position);

                // Only vertices past those already drawn are written, unless a rebuild resets this
                // to zero.
                int vertexStartPosition = currentVertexCount;
                int endPosition = 0;
                
                // Once fully drawn, the line holds for totalDelay (0.3 seconds), then restarts
                // from empty with a rebuilt spline.
                if (currentVertexCount == calculatedPoints.Length)
                {
                    delayTimer += Time.deltaTime;

                    if (delayTimer >= totalDelay)
                    {
                        delayTimer = 0.0f;

                        endPosition = 0;

                        currentTime = 0.0f;

                        force = true;
                    }
                }

                if (force)
                {
                    // A changed path invalidates every drawn vertex, so all of them are rewritten
                    // up to the current progress.
                    vertexStartPosition = 0;

                    RebuildSpline();
                }

                currentTime += Time.deltaTime;

                if (currentTime >= totalDuration)
                {
                    currentTime = totalDuration;
                    endPosition = calculatedPoints.Length;
                }
                else
                {
                    // The progress after startingDelay is scaled to the point count. Example with
                    // startingDelay 0: currentTime 0.5 of 1 gives (int)(129 * 0.5) = 64. A
                    // negative result draws nothing, because the check below fails.
                    endPosition = (int)(calculatedPoints.Length * ((currentTime - startingDelay) / (totalDuration - startingDelay)));
                }

                if (vertexStartPosition < endPosition)
                {
                    lineRenderer.SetVertexCount(endPosition);

                    for (int i = vertexStartPosition; i < endPosition; ++i)
                    {
                        lineRenderer.SetPosition(i, calculatedPoints[i]);
                    }

                    currentVertexCount = endPosition;

                    arrowHandler.transform.position = calculatedPoints[endPosition - 1];

                    Vector3 arrowVector;

                    // With one vertex there is no previous point, so the direction of the first
                    // segment is used.
                    if (endPosition == 1)
                    {
                        arrowVector = calculatedPoints[1] - calculatedPoints[0];
                    }
                    else
                    {
                        arrowVector = calculatedPoints[endPosition - 1] - calculatedPoints[endPosition - 2];
                    }

                    // Atan2 returns radians, which are converted to degrees so the head points
                    // along the last segment.
                    float angle = 180.0f * (Mathf.Atan2(arrowVector.y, arrowVector.x) / Mathf.PI);

                    arrowHandler.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);

                    // The head grows from 0.2 to 1.0 with progress; 64 of 129 vertices gives about
                    // 0.60.
                    float scale = 0.2f + 0.8f * ((float)currentVertexCount / calculatedPoints.Length);

                    arrowHandler.transform.localScale = new Vector3(scale, scale);
                }
            }
        }
    }
}
