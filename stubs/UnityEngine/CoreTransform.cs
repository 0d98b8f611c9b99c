// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local/world position, rotation, scale) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_lp = new Vector3(0f, 0f, 0f);
        internal Quaternion m_lr = CoreMath.Identity;
        internal Vector3 m_ls = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        internal void ReplaceWith(Transform t)
        {
            t.m_go = m_go; t.m_parent = m_parent; t.m_lp = m_lp; t.m_lr = m_lr; t.m_ls = m_ls;
            t.m_children.AddRange(m_children);
            foreach (var c in m_children) c.m_parent = t;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = t;
            m_go.m_components[m_go.m_components.IndexOf(this)] = t;
            m_go.m_transform = t;
            m_destroyed = true;
        }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
        /// <summary>
        /// Plain stored flag: no setter on this class ever sets it to true, whereas Unity sets it
        /// whenever the transform changes.
        /// </summary>
        public bool hasChanged { get; set; }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            for (var t = p; t != null; t = t.m_parent) if (t == this) return;
            bool was = m_go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            EngineLoop.Reparented(m_go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_ls = p == null ? ws : CoreMath.Div(ws, p.lossyScale);
            }
            EngineLoop.ActiveChanged(m_go, was);
        }
        public void DetachChildren() { foreach (var c in m_children.ToArray()) c.SetParent(null); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

        /// <summary>
        /// A root object always reports index 0 here, and SetSiblingIndex does nothing for it; in
        /// Unity, root objects have an order among the scene's roots that both methods read and
        /// change.
        /// </summary>
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            var l = m_parent.m_children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_children.FirstOrDefault(c => c.m_go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public Vector3 localPosition { get { return m_lp; } set { m_lp = value; } }
        public Quaternion localRotation { get { return m_lr; } set { m_lr = value; } }
        public Vector3 localScale { get { return m_ls; } set { m_ls = value; } }
        public Vector3 localEulerAngles { get { return CoreMath.ToEuler(m_lr); } set { m_lr = CoreMath.Euler(value); } }
        public Vector3 position
        {
            get { return m_parent == null ? m_lp : m_parent.TransformPoint(m_lp); }
            set { m_lp = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_lr : CoreMath.Mul(m_parent.rotation, m_lr); }
            set { m_lr = m_parent == null ? value : CoreMath.Mul(CoreMath.Inverse(m_parent.rotation), value); }
        }
        public Vector3 eulerAngles { get { return CoreMath.ToEuler(rotation); } set { rotation = CoreMath.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent == null ? m_ls : CoreMath.Mul(m_parent.lossyScale, m_ls); } }
        public Vector3 right { get { return CoreMath.Rotate(rotation, new Vector3(1f, 0f, 0f)); } }
        public Vector3 up { get { return CoreMath.Rotate(rotation, new Vector3(0f, 1f, 0f)); } }
        public Vector3 forward { get { return CoreMath.Rotate(rotation, new Vector3(0f, 0f, 1f)); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = CoreMath.Add(CoreMath.Rotate(m_lr, CoreMath.Mul(m_ls, p)), m_lp);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            return CoreMath.Div(CoreMath.Rotate(CoreMath.Inverse(m_lr), CoreMath.Sub(v, m_lp)), m_ls);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return CoreMath.Rotate(rotation, d); }
        public Vector3 InverseTransformDirection(Vector3 d) { return CoreMath.Rotate(CoreMath.Inverse(rotation), d); }
        public Vector3 TransformVector(Vector3 v) { return CoreMath.Sub(TransformPoint(v), TransformPoint(new Vector3(0f, 0f, 0f))); }
        public Vector3 InverseTransformVector(Vector3 v) { return CoreMath.Sub(InverseTransformPoint(v), InverseTransformPoint(new Vector3(0f, 0f, 0f))); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = CoreMath.Add(position, relativeTo == Space.World ? translation : TransformDirection(translation));
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo) { Apply(CoreMath.Euler(eulers), relativeTo); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { Apply(CoreMath.AxisAngle(axis, angle), relativeTo); }
        void Apply(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_lr = CoreMath.Mul(m_lr, q);
            else rotation = CoreMath.Mul(q, rotation);
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            var d = CoreMath.Sub(worldPosition, position);
            double yaw = Math.Atan2(d.x, d.z) * 180.0 / Math.PI;
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI;
            rotation = CoreMath.Euler(new Vector3((float)pitch, (float)yaw, 0f));
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Reads and writes the local position directly, so anchors are ignored; Unity measures it
        /// from the anchor reference point, which equals the local position only when the anchors
        /// sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_lp.x, m_lp.y); }
            set { m_lp = new Vector3(value.x, value.y, m_lp.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return m_lp; }
            set { m_lp = value; }
        }
        /// <summary>
        /// Offsets come only from position, pivot and sizeDelta; Unity measures them from the
        /// anchors, so results differ when the anchors are apart.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return new Vector2(m_lp.x - pivot.x * sizeDelta.x, m_lp.y - pivot.y * sizeDelta.y); }
            set { var max = offsetMax; Set(value, max); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(m_lp.x + (1f - pivot.x) * sizeDelta.x, m_lp.y + (1f - pivot.y) * sizeDelta.y); }
            set { var min = offsetMin; Set(min, value); }
        }
        void Set(Vector2 min, Vector2 max)
        {
            sizeDelta = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPosition = new Vector2(min.x + pivot.x * sizeDelta.x, min.y + pivot.y * sizeDelta.y);
        }
        /// <summary>
        /// The size is always sizeDelta here; in Unity, the parent's size multiplied by the anchor
        /// spread is added to it.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        /// <summary>
        /// The size is written straight into sizeDelta, which matches Unity only when both anchors
        /// on that axis coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
        internal bool ContainsScreenPoint(Vector2 p)
        {
            var c = new Vector3[4];
            GetWorldCorners(c);
            float x0 = Math.Min(c[0].x, c[2].x), x1 = Math.Max(c[0].x, c[2].x), y0 = Math.Min(c[0].y, c[2].y), y1 = Math.Max(c[0].y, c[2].y);
            return p.x >= x0 && p.x <= x1 && p.y >= y0 && p.y <= y1;
        }
    }
}
