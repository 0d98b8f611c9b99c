/*
 * Draws a highlight as a LineRenderer trail that grows over time along precomputed offsets from a
 * target object. Init binds the target once and sets up a streak-textured material on the
 * "Foreground Tutorial" layer. PrecalculatedPointsUpdate is then called repeatedly to reveal more
 * points and to reposition them when the target moves. calculatedPoints, totalDuration and
 * startingDelay must hold values before the first update.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Braredex.Tutorial {

    [RequireComponent(typeof(LineRenderer))]
    public class Highlight : MonoBehaviour {

        protected GameObject target;
        protected LineRenderer lineRenderer;
        protected Vector3 prevPosition;
        protected float currentTime;
        protected float totalDuration;
        protected float startingDelay;
        protected Vector3[] calculatedPoints;
        protected int currentVertexCount;

        /// <summary>
        /// Returns false and changes nothing once a target is bound, so a highlight follows only
        /// one object.
        /// </summary>
        protected bool Init(GameObject targetObject) {
            if (target != null)
                return false;

            target = targetObject;
            // Seeds prevPosition with this object's own position. If the target sits elsewhere,
            // the first update sees a change and draws from vertex 0.
            prevPosition = transform.position;

            Material material = new Material(Resources.Load<Shader>("PremultipliedAlpha"));
            material.mainTexture = Resources.Load("Tutorial/streak") as Texture;

            lineRenderer = GetComponent<LineRenderer>();
            lineRenderer.shadowCastingMode = ShadowCastingMode.Off;
            lineRenderer.receiveShadows = false;
            lineRenderer.useLightProbes = false;
            lineRenderer.sortingLayerName = "Foreground Tutorial";
            lineRenderer.material = material;
            lineRenderer.SetColors(new Color(1f, 1f, 1f, 0.9f), new Color(1f, 1f, 1f, 0.9f));
            return true;
        }

        protected void PrecalculatedPointsUpdate(bool force) {
            if (target != null) {
                // By default only vertices not yet placed are written. A moved target or force
                // resets this to 0, so every visible vertex is repositioned.
                int firstVertex = currentVertexCount;
                int vertexCount = 0;

                if (force || prevPosition != target.transform.position) {
                    prevPosition = target.transform.position;
                    firstVertex = 0;
                }

                currentTime += Time.deltaTime;
                if (currentTime >= totalDuration) {
                    currentTime = totalDuration;
                    vertexCount = calculatedPoints.Length;
                } else {
                    // Reveals points in proportion to the time elapsed past startingDelay. With
                    // 100 points, delay 0.5 and duration 1.5, time 1.0 gives 100 * 0.5 / 1.0 = 50.
                    // Before the delay the result is zero or negative, so nothing is drawn.
                    vertexCount = (int)(calculatedPoints.Length * ((currentTime - startingDelay) / (totalDuration - startingDelay)));
                }

                // Nothing is written when the count has not grown past what is already drawn,
                // unless a reset moved firstVertex to 0.
                if (firstVertex < vertexCount) {
                    lineRenderer.SetVertexCount(vertexCount);
                    for (int i = firstVertex; i < vertexCount; i++)
                        lineRenderer.SetPosition(i, prevPosition + calculatedPoints[i]);
                    currentVertexCount = vertexCount;
                }
            }
        }
    }
}
