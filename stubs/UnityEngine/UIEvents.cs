// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): UnityEvent/UnityAction, the pointer handler interfaces and a plain pointer dispatcher fed by the host's input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_calls = new List<Delegate>();
        public void RemoveAllListeners() { m_calls.Clear(); }
        /// <summary>
        /// Always 0 in this stub, which keeps no persistent listeners, unlike Unity, which counts
        /// the listeners set up in the editor.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        internal void Add(Delegate d) { if (d != null) m_calls.Add(d); }
        internal void Remove(Delegate d) { m_calls.Remove(d); }
        internal Delegate[] Calls() { return m_calls.ToArray(); }
        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var c = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in m_calls)
            {
                var t = d.Target == null ? null : remap(d.Target);
                c.m_calls.Add(t != null && !ReferenceEquals(t, d.Target) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
            }
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        /// <summary>
        /// Both cameras are always Camera.main here; in Unity they come from the raycast that found
        /// the object and are null for a screen-space overlay canvas.
        /// </summary>
        public Camera pressEventCamera { get { return Camera.main; } }
        public Camera enterEventCamera { get { return Camera.main; } }
        public bool IsPointerMoving() { return delta.x != 0f || delta.y != 0f; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        /// <summary>
        /// True only while a touch press that landed on a handler object is held, whatever the
        /// pointer id; Unity reports whether the pointer is over any object its raycasters hit,
        /// hovering included.
        /// </summary>
        public bool IsPointerOverGameObject() { return s_press != null; }
        public bool IsPointerOverGameObject(int pointerId) { return s_press != null; }

        static GameObject s_press;
        static PointerEventData s_data;
        static Vector2 s_last;

        internal static void Reset() { s_press = null; s_data = null; }

        static bool Hit(GameObject g, Vector2 screen)
        {
            if (g.m_transform is RectTransform rt && rt.ContainsScreenPoint(screen)) return true;
            var cam = Camera.main;
            if (cam == null) return false;
            var w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
            return g.GetComponents<Collider2D>().Any(c => c.enabled && c.OverlapPoint(new Vector2(w.x, w.y)));
        }

        /// <summary>As Unity's raycasters: the UI (RectTransforms, e.g. a modal's fader button) before the world's colliders.</summary>
        internal static GameObject Raycast(Vector2 screen)
        {
            // Only objects that carry an enabled handler themselves can be hit, and the last one
            // in tree order wins; Unity's raycasters hit any raycast-target graphic, handler or
            // not, and order hits by depth and sorting.
            GameObject top = null, ui = null;
            foreach (var r in EngineLoop.Roots())
                foreach (var g in r.Tree(false))
                    if (g.m_transform is RectTransform rt && rt.ContainsScreenPoint(screen) && g.m_components.Any(c => c is IEventSystemHandler && (!(c is Behaviour b) || b.enabled))) ui = g;
                    else if (g.m_components.Any(c => c is IEventSystemHandler && (!(c is Behaviour b) || b.enabled)) && Hit(g, screen)) top = g;
            return ui ?? top;
        }

        internal static GameObject Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            for (var t = go == null ? null : go.m_transform; t != null; t = t.m_parent)
            {
                var hs = t.m_go.m_components.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
                if (hs.Count == 0) continue;
                foreach (var h in hs)
                    try { call(h as T, data); } catch (Exception e) { Debug.LogException(e); }
                return t.m_go;
            }
            return null;
        }

        internal static void Dispatch()
        {
            // Only the first touch is read here; Unity's input module handles every touch and the
            // mouse, and also sends pointer enter on hover.
            if (Input.touchCount == 0) return;
            var t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                s_press = Raycast(t.position);
                s_data = new PointerEventData(null) { position = t.position, pressPosition = t.position, pointerId = t.fingerId, eligibleForClick = true, clickCount = 1, pointerEnter = s_press, rawPointerPress = s_press };
                s_last = t.position;
                if (s_press == null) return;
                s_data.pointerPress = Execute<IPointerDownHandler>(s_press, s_data, (h, d) => h.OnPointerDown(d)) ?? s_press;
                return;
            }
            if (s_press == null || s_data == null) return;
            s_data.position = t.position;
            s_data.delta = new Vector2(t.position.x - s_last.x, t.position.y - s_last.y);
            s_last = t.position;
            if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
            {
                // A drag starts on any movement here; Unity waits until the pointer has moved past
                // the event system's pixel drag threshold when useDragThreshold is set.
                if (!s_data.dragging && s_data.IsPointerMoving())
                {
                    s_data.dragging = true;
                    s_data.eligibleForClick = false;
                    s_data.pointerDrag = Execute<IBeginDragHandler>(s_press, s_data, (h, d) => h.OnBeginDrag(d));
                }
                if (s_data.dragging) Execute<IDragHandler>(s_data.pointerDrag ?? s_press, s_data, (h, d) => h.OnDrag(d));
                return;
            }
            if (s_data.dragging && s_data.IsPointerMoving()) Execute<IDragHandler>(s_data.pointerDrag ?? s_press, s_data, (h, d) => h.OnDrag(d));
            Execute<IPointerUpHandler>(s_press, s_data, (h, d) => h.OnPointerUp(d));
            if (s_data.dragging) Execute<IEndDragHandler>(s_data.pointerDrag ?? s_press, s_data, (h, d) => h.OnEndDrag(d));
            else if (Raycast(t.position) == s_press) Execute<IPointerClickHandler>(s_press, s_data, (h, d) => h.OnPointerClick(d));
            Execute<IPointerExitHandler>(s_press, s_data, (h, d) => h.OnPointerExit(d));
            s_press = null; s_data = null;
        }
    }
}
