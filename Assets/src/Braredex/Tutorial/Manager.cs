/*
 * Hosts the tutorial overlay and creates every highlight. Init, run from Awake, sets the static
 * Instance and adds a world-space canvas and a scaled grid background. The Highlight methods spawn
 * child objects with circle, cross and arrow components and record them in highlights, which
 * RemoveAllHighlights destroys. GetAnimationProperties gives those components the center and size
 * of an entity's content rect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Braredex.Tutorial
{
    [AddComponentMenu("Tutorial/Manager")]
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// This is set on the first Init, and the highlight components reach the manager through
        /// it.
        /// </summary>
        public static Manager Instance { get; private set; }

        private bool isInitialized;

        private Image gridImage;

        /// <summary>
        /// Holds every spawned highlight object, including the arrow heads added by HighlightArrow;
        /// they are destroyed and cleared together.
        /// </summary>
        public List<GameObject> highlights = new List<GameObject>();

        #region Methods

        public void Init()
        {
            // Guards against building the canvas and grid twice.
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;

            Instance = this;

            Canvas canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "Background Tutorial";
            canvas.pixelPerfect = true;
            canvas.sortingOrder = 0;

            GameObject netObj = (GameObject)Instantiate(Resources.Load("Tutorial/Net"));
            netObj.transform.parent = gameObject.transform;
            netObj.transform.localPosition = Vector3.zero;
            
            // The grid is scaled by the larger screen dimension in pixels, for example 1920 on a
            // 1920 by 1080 screen.
            netObj.transform.localScale = Vector3.one * Mathf.Max(Screen.width, Screen.height);

            MeshRenderer netRenderer = netObj.GetComponent<MeshRenderer>();
            netRenderer.sortingLayerName = "Background Tutorial";
            // This changes the shared material, so every renderer that uses it sees the 100 by 100
            // tiling.
            netRenderer.sharedMaterial.mainTextureScale = new Vector2(100.0f, 100.0f);
        }

        public void Hide()
        {
            RemoveAllHighlights();
        }

        public void Awake()
        {
            Init();
        }

        public void RemoveAllHighlights()
        {
            foreach (GameObject go in highlights)
            {
                Destroy(go);
            }

            highlights.Clear();
        }

        public void HighlightTap(GameObject obj)
        {
            // The overlay object is activated first, because components on an inactive object do
            // not receive Update.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            GameObject circle = new GameObject("Circle");
            circle.transform.parent = transform;

            highlights.Add(circle);

            HighlightCircle circleScript = circle.AddComponent<HighlightCircle>();
            circleScript.StartWithObject(obj);
        }

        public void HighlightDragNDrop(GameObject obj, GameObject pointedObject)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // A circle marks the dragged object and two opposite crosses mark the drop target. The
            // arrow runs from obj to pointedObject, because its StartWithObject takes the target
            // first.
            GameObject circle = new GameObject("Circle");
            circle.transform.parent = transform;

            highlights.Add(circle);

            HighlightCircle circleScript = circle.AddComponent<HighlightCircle>();
            circleScript.StartWithObject(obj);

            GameObject cross0 = new GameObject("Cross#0");
            cross0.transform.parent = transform;
            highlights.Add(cross0);
            HighlightCross crossScript0 = cross0.AddComponent<HighlightCross>();
            crossScript0.StartWithObject(pointedObject, true);

            GameObject cross1 = new GameObject("Cross#1");
            cross1.transform.parent = transform;
            highlights.Add(cross1);
            HighlightCross crossScript1 = cross1.AddComponent<HighlightCross>();
            crossScript1.StartWithObject(pointedObject, false);

            GameObject arrow = new GameObject("Arrow");
            arrow.transform.parent = transform;
            highlights.Add(arrow);

            HighlightArrow arrowScript = arrow.AddComponent<HighlightArrow>();
            arrowScript.StartWithObject(pointedObject, obj);
        }

        public bool GetAnimationProperties(GameObject animHandler, ref float baseX, ref float baseY, ref float radiusX, ref float radiusY)
        {
            EntityComponent component = animHandler.GetComponent<EntityComponent>();

            if (component == null)
            {
                // The ref values are left untouched here, so callers keep their defaults.
                return false;
            }

            Rect contentRect = component.GetContentRect();

            baseX = contentRect.center.x;
            baseY = contentRect.center.y;
            radiusX = contentRect.width / 2.0f;
            radiusY = contentRect.height / 2.0f;

            return true;
        }

        public bool GetAnimationProperties(GameObject animHandler, ref float baseX, ref float baseY)
        {
            EntityComponent component = animHandler.GetComponent<EntityComponent>();

            if (component == null)
            {
                return false;
            }

            Rect contentRect = component.GetContentRect();

            baseX = contentRect.center.x;
            baseY = contentRect.center.y;

            return true;
        }

        public void Destroy()
        {
            // Schedules destruction of the whole overlay, with all its child highlights, after 0.1
            // seconds.
            Destroy(gameObject, 0.1f);
        }

        #endregion
    }
}
