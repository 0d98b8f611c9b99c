// Stand-in for the Unity engine (UnityEngine): 2D box colliders, Rigidbody2D state and trigger callbacks between overlapping boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; } = new Vector2(0f, 0f);
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual Vector2 LocalSize { get { return new Vector2(0f, 0f); } }

        internal void Box(out float x0, out float y0, out float x1, out float y1)
        {
            var p = transform.position; var s = transform.lossyScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = Math.Abs(LocalSize.x * s.x) / 2f, hh = Math.Abs(LocalSize.y * s.y) / 2f;
            x0 = cx - hw; x1 = cx + hw; y0 = cy - hh; y1 = cy + hh;
        }
        public Bounds bounds
        {
            get
            {
                Box(out var x0, out var y0, out var x1, out var y1);
                return new Bounds(new Vector3((x0 + x1) / 2f, (y0 + y1) / 2f, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0f));
            }
        }
        public bool OverlapPoint(Vector2 point)
        {
            Box(out var x0, out var y0, out var x1, out var y1);
            return point.x >= x0 && point.x <= x1 && point.y >= y0 && point.y <= y1;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        internal override Vector2 LocalSize { get { return size; } }
    }

    /// <summary>
    /// Rigidbody2D only stores these values in this stub: Step never moves a body by its velocity
    /// or gravityScale, and setting isKinematic does not change bodyType. In Unity the body is
    /// simulated and the two properties are linked.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; } = new Vector2(0f, 0f);
        public float angularVelocity { get; set; }
        public bool freezeRotation { get; set; }
    }

    public static class Physics2D
    {
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset() { s_contacts.Clear(); }

        public static Collider2D OverlapPoint(Vector2 point) { return Live().FirstOrDefault(c => c.OverlapPoint(point)); }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return Live().Where(c => c.OverlapPoint(point)).ToArray(); }

        internal static List<Collider2D> Live() { return EngineLoop.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).ToList(); }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (!a || !b) return;
            foreach (var c in a.gameObject.m_components.ToArray()) if (c is MonoBehaviour mb) EngineLoop.Send(mb, message, b);
            foreach (var c in b.gameObject.m_components.ToArray()) if (c is MonoBehaviour mb) EngineLoop.Send(mb, message, a);
        }

        internal static void Step()
        {
            var cols = Live();
            var now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < cols.Count; i++)
            {
                cols[i].Box(out var ax0, out var ay0, out var ax1, out var ay1);
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Only pairs with at least one trigger are tracked, and no Rigidbody2D is
                    // required on either side. Unity needs a Rigidbody2D on one of the two objects
                    // for trigger messages, and it also sends collision messages for solid pairs,
                    // which this stub never sends.
                    if (!cols[i].isTrigger && !cols[j].isTrigger) continue;
                    if (cols[i].gameObject == cols[j].gameObject) continue;
                    cols[j].Box(out var bx0, out var by0, out var bx1, out var by1);
                    if (ax0 < bx1 && bx0 < ax1 && ay0 < by1 && by0 < ay1)
                    {
                        var a = cols[i].m_id < cols[j].m_id ? cols[i] : cols[j];
                        var b = a == cols[i] ? cols[j] : cols[i];
                        now[((long)a.m_id << 32) | (uint)b.m_id] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    }
                }
            }
            var old = s_contacts;
            s_contacts = now;
            foreach (var kv in now) Send(kv.Value.Key, kv.Value.Value, old.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var kv in old) if (!now.ContainsKey(kv.Key)) Send(kv.Value.Key, kv.Value.Value, "OnTriggerExit2D");
        }
    }
}
