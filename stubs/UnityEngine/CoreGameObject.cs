// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_template;
        internal bool m_dontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_template = EngineLoop.templateDepth > 0;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            EngineLoop.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored as the tag here; Unity rejects a tag that is not defined in its tag
        /// manager with an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here; Unity only accepts layers from 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return !m_destroyed;
            }
        }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_transform;
            if (componentType == typeof(RectTransform))
            {
                if (m_transform is RectTransform rt) return rt;
                m_transform.ReplaceWith(new RectTransform());
                return m_transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            // The DisallowMultipleComponent attribute is not checked, so a second component of the
            // same type is always added; Unity refuses it and does not add the component.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_go = this;
            m_components.Add(c);
            if (!m_template && EngineLoop.deferDepth == 0 && activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c; return null; }
        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_transform.m_children.ToArray())
                foreach (var g in ch.m_go.Tree(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }

        IEnumerable<GameObject> Ancestors() { for (Transform t = m_transform; t != null; t = t.m_parent) yield return t.m_go; }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return Ancestors().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Ancestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineLoop.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in Tree(false).ToList()) any |= EngineLoop.SendMessage(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in Ancestors().ToList()) any |= EngineLoop.SendMessage(g, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return EngineLoop.FindGameObject(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go == null ? null : m_go.m_transform; } }
        public override string name { get { return m_go == null ? base.name : m_go.name; } set { if (m_go == null) base.name = value; else m_go.name = value; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool CompareTag(string tag) { return m_go.tag == tag; }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public Component GetComponent(string type) { return m_go.GetComponent(type); }
        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { m_go.GetComponents(results); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_go.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_go.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_go.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return m_go.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_go.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_go.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_go.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled == value) return; m_enabled = value; EngineLoop.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_onEnabled, m_started;

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = EngineLoop.CallMethod(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.mb == this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.mb == this && i.name == methodName); }
        public bool IsInvoking() { return EngineLoop.invokes.Any(i => i.mb == this); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Any(i => i.mb == this && i.name == methodName); }
    }
}
