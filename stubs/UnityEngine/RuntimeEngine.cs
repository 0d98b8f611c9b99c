// Stand-in for the Unity engine (UnityEngine): the player loop (messages, coroutines, Invoke, destroy queue, cloning, scene loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static int templateDepth, deferDepth;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal sealed class InvokeEntry { public MonoBehaviour mb; public string name; public float time, rate; }
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Action> pendingLoads = new List<Action>();
        internal static readonly List<Action> nativeMessages = new List<Action>();
        internal static Scene activeScene;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Reset()
        {
            foreach (var g in all) { g.m_destroyed = true; foreach (var c in g.m_components) c.m_destroyed = true; }
            all.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear(); pendingLoads.Clear();
            lock (nativeMessages) nativeMessages.Clear();
            templateDepth = deferDepth = 0;
            activeScene = new Scene("", -1);
        }

        internal static void Register(GameObject go) { if (!go.m_template) all.Add(go); }
        internal static void Reparented(GameObject go) { }
        internal static IEnumerable<GameObject> LiveObjects() { return all.Where(g => !g.m_destroyed).ToList(); }
        internal static List<GameObject> Roots() { return all.Where(g => !g.m_destroyed && g.m_transform.m_parent == null).ToList(); }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            lock (methods)
            {
                if (methods.TryGetValue(key, out m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        internal static object CallMethod(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var a = arg;
                    if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { a };
                }
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            if (mb.m_destroyed || FindMethod(mb.GetType(), name) == null) return false;
            var r = CallMethod(mb, name, arg);
            if (r is IEnumerator e && !mb.m_destroyed) StartCoroutine(mb, e, null);
            return true;
        }

        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) any |= Send(mb, name, arg);
            return any;
        }

        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var mb in Behaviours(true)) Send(mb, name, arg);
        }

        static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in all.ToArray())
                if (!g.m_destroyed && (!activeOnly || g.activeInHierarchy))
                    foreach (var c in g.m_components) if (c is MonoBehaviour mb) l.Add(mb);
            return l;
        }

        // ---- activation ----
        internal static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.m_destroyed) return;
            if (!mb.m_awoken) { mb.m_awoken = true; Send(mb, "Awake"); }
            if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.m_go.activeInHierarchy) { mb.m_onEnabled = true; Send(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_template || deferDepth > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray()) Wake(c);
            foreach (var ch in go.m_transform.m_children.ToArray()) Activate(ch.m_go);
        }

        static void Sleep(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_onEnabled)
                {
                    mb.m_onEnabled = false;
                    StopCoroutines(mb, x => true);
                    Send(mb, "OnDisable");
                }
            foreach (var ch in go.m_transform.m_children.ToArray()) if (ch.m_go.m_activeSelf) Sleep(ch.m_go);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_template) return;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Sleep(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.m_go == null || mb.m_go.m_template || deferDepth > 0 || !mb.m_awoken || !mb.m_go.activeInHierarchy) return;
            if (mb.m_enabled && !mb.m_onEnabled) { mb.m_onEnabled = true; Send(mb, "OnEnable"); }
            else if (!mb.m_enabled && mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
            if (mb.m_go == null || !mb.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, method = method, lastFrame = Time.frameCount };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur == null) return;
                if (cur is WaitForSeconds w) { co.waitUntil = Time.time + w.m_Seconds; return; }
                if (cur is WaitForEndOfFrame) { co.endOfFrame = true; return; }
                if (cur is WaitForFixedUpdate) { co.fixedWait = true; return; }
                if (cur is Coroutine c) { if (!c.done) co.waitCo = c; return; }
                if (cur is AsyncOperation op) { if (!op.isDone) co.waitOp = op; return; }
                if (cur is WWW www) { www.WaitDone(); return; }
                if (cur is IEnumerator e) { co.stack.Push(e); continue; }
                return;
            }
        }

        // phase 0: after Update, 1: fixed, 2: end of frame
        static void RunCoroutines(int phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.m_destroyed || co.owner.m_go == null || co.owner.m_go.m_destroyed) { co.done = true; continue; }
                if (phase == 1) { if (!co.fixedWait) continue; co.fixedWait = false; }
                else if (phase == 2) { if (!co.endOfFrame) continue; co.endOfFrame = false; }
                else
                {
                    if (co.endOfFrame || co.fixedWait || co.lastFrame == Time.frameCount) continue;
                    if (co.waitUntil > Time.time) continue;
                    if (co.waitCo != null && !co.waitCo.done) continue;
                    if (co.waitOp != null && !co.waitOp.isDone) continue;
                    co.waitCo = null; co.waitOp = null; co.waitUntil = float.MinValue;
                }
                co.lastFrame = Time.frameCount;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> pred)
        {
            foreach (var co in coroutines) if (co.owner == (object)mb && !co.done && pred(co)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.mb.m_destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time || !invokes.Contains(i)) continue;
                if (i.rate >= 0f) i.time += Math.Max(i.rate, 1e-4f); else invokes.Remove(i);
                Send(i.mb, i.name);
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                if (!go.m_template && go.activeInHierarchy) Sleep(go);
                var p = go.m_transform.m_parent;
                DestroyTree(go);
                if (p != null) p.m_children.Remove(go.m_transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_onEnabled) { mb.m_onEnabled = false; Send(mb, "OnDisable"); }
                    if (mb.m_awoken) Send(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                    invokes.RemoveAll(i => i.mb == (object)mb);
                }
                c.m_go.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.m_transform.m_children.ToArray()) DestroyTree(ch.m_go);
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_awoken) Send(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                    invokes.RemoveAll(i => i.mb == (object)mb);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            all.Remove(go);
        }

        static void RunDestroyQueue()
        {
            foreach (var kv in destroyQueue.ToArray())
                if (kv.Value <= Time.time) { destroyQueue.Remove(kv); DestroyNow(kv.Key); }
        }

        // ---- find ----
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var g in all.ToArray())
            {
                if (g.m_destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.m_components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Roots())
                {
                    if (r.name != parts[0]) continue;
                    var t = parts.Length > 1 ? r.m_transform.Find(parts[1]) : r.m_transform;
                    if (t != null && t.m_go.activeInHierarchy) return t.m_go;
                }
                if (name.StartsWith("/")) return null;
            }
            return all.FirstOrDefault(g => !g.m_destroyed && g.name == name && g.activeInHierarchy);
        }

        // ---- cloning ----
        static readonly HashSet<Type> stopTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go;
            deferDepth++;
            try
            {
                go = CloneStructure(src, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc && !(kv.Key is Transform && !(kv.Key is RectTransform))) CopyFields(sc, kv.Value, map);
                go.name = src.name + "(Clone)";
                var t = go.m_transform;
                if (parent != null) t.SetParent(parent, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (parent == null || worldStays) { t.position = src.m_transform.position; t.rotation = src.m_transform.rotation; }
            }
            finally { deferDepth--; }
            if (deferDepth == 0) Activate(go);
            return original is GameObject ? go : (Object)map[original];
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, hideFlags = src.hideFlags };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            if (src.m_transform is RectTransform) go.AddComponent(typeof(RectTransform));
            var st = src.m_transform; var dt = go.m_transform;
            dt.m_lp = st.m_lp; dt.m_lr = st.m_lr; dt.m_ls = st.m_ls;
            map[st] = dt;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = go;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (var ch in st.m_children)
            {
                var cg = CloneStructure(ch.m_go, map);
                cg.m_transform.m_parent = dt;
                dt.m_children.Add(cg.m_transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !stopTypes.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), f.FieldType, map, engine, 0));
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(Object).Assembly) return !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Remap(object v, Type declared, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object || v is string || v.GetType().IsValueType) return v;
            if (v is Events.UnityEventBase ev) return ev.CloneRemapped(o => o != null && map.TryGetValue(o, out var r) ? r : o);
            if (depth > 7) return engine ? v : null;
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < c.Length; i++) c.SetValue(Remap(a.GetValue(i), null, map, engine, depth + 1), i);
                return c;
            }
            var vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(vt);
                foreach (var x in (IList)v) l.Add(Remap(x, null, map, engine, depth + 1));
                return l;
            }
            if (engine || !SerializableType(vt)) return v;
            var copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(copy, Remap(f.GetValue(v), f.FieldType, map, false, depth + 1));
            return copy;
        }

        // ---- scenes ----
        internal static void LoadScene(string name, int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (name == null && index >= 0 && index < scenes.Count) name = scenes[index].Key;
            int idx = scenes.FindIndex(s => s.Key == name);
            if (idx < 0) Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            if (mode == LoadSceneMode.Single)
            {
                var unloaded = Roots().Where(r => !r.m_dontDestroy).ToList();
                foreach (var r in unloaded) if (r.activeInHierarchy) Sleep(r); // as Unity: the whole scene is disabled before any of it is destroyed
                foreach (var r in unloaded) DestroyNow(r);
                activeScene = new Scene(name ?? "", idx);
            }
            deferDepth++;
            try { if (idx >= 0) scenes[idx].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { deferDepth--; }
            if (deferDepth == 0) foreach (var r in Roots()) Activate(r);
            if (op != null) op.m_done = true;
            SceneManager.RaiseLoaded(new Scene(name ?? "", idx), mode);
            if (mode == LoadSceneMode.Single) Broadcast("OnLevelWasLoaded", idx);
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.Advance();
            foreach (var load in pendingLoads.ToArray()) { pendingLoads.Remove(load); load(); }
            Action[] native;
            lock (nativeMessages) { native = nativeMessages.ToArray(); nativeMessages.Clear(); }
            foreach (var m in native) m();
            Input.NextFrame();
            EventSystems.EventSystem.Dispatch();
            var list = Behaviours(true);
            foreach (var mb in list)
                if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled && !mb.m_destroyed) { mb.m_started = true; Send(mb, "Start"); }
            // FixedUpdate is sent exactly once per frame here. Unity sends it zero or more times
            // per frame, depending on the fixed timestep and the elapsed time.
            foreach (var mb in list) if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Send(mb, "FixedUpdate");
            RunCoroutines(1);
            foreach (var mb in list) if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Send(mb, "Update");
            RunInvokes();
            RunCoroutines(0);
            foreach (var mb in Behaviours(true)) if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Send(mb, "LateUpdate");
            // Physics2D.Step is called once per frame, after LateUpdate. Unity simulates physics
            // in its fixed-step phase, right after FixedUpdate.
            Physics2D.Step();
            RunCoroutines(2);
            RunDestroyQueue();
            PlayerPrefs.Flush();
        }
    }
}
