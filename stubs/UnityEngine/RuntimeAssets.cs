// Stand-in for the Unity engine (UnityEngine): PlayerPrefs (a file in the data folder), Resources (text files, the prefab table, blank placeholders), SceneManager (the scene table) and Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values = new Dictionary<string, object>();
        static bool s_dirty;
        /// <summary>
        /// Prefs live in a JSON file under persistentDataPath, each value tagged by type, e.g. an
        /// int 5 is stored as "i:5". Unity instead uses the platform's own store, such as
        /// SharedPreferences on Android.
        /// </summary>
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            s_values = new Dictionary<string, object>();
            s_dirty = false;
            if (!System.IO.File.Exists(File)) return;
            var raw = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File));
            foreach (var kv in raw)
            {
                string v = kv.Value.Substring(2);
                switch (kv.Value[0])
                {
                    case 'i': s_values[kv.Key] = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    case 'f': s_values[kv.Key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    default: s_values[kv.Key] = v; break;
                }
            }
        }

        internal static void Flush() { if (s_dirty) Save(); }

        public static void Save()
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            var raw = s_values.ToDictionary(kv => kv.Key, kv =>
                kv.Value is int i ? "i:" + i.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : kv.Value is float f ? "f:" + f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : "s:" + kv.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, System.Text.Json.JsonSerializer.Serialize(raw));
            s_dirty = false;
        }

        static void Set(string key, object value) { s_values[key] = value; s_dirty = true; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (s_values.Remove(key)) s_dirty = true; }
        public static void DeleteAll() { s_values.Clear(); s_dirty = true; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Func<Object>> assets = new Dictionary<string, Func<Object>>(); // non-GameObject assets the host registers (e.g. a FileAsset)
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() { prefabs.Clear(); assets.Clear(); templates.Clear(); cache.Clear(); }
        static string Folder { get { return Path.Combine(Application.s_root, "Assets", "Resources"); } }

        static TextAsset LoadText(string path)
        {
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv", "" })
            {
                var f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return new TextAsset { name = Path.GetFileName(path), m_bytes = File.ReadAllBytes(f) };
            }
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            if (templates.TryGetValue(path, out var t) && t) return t;
            if (!prefabs.TryGetValue(path, out var build)) return null;
            EngineLoop.templateDepth++;
            try { t = build(); }
            finally { EngineLoop.templateDepth--; }
            templates[path] = t;
            return t;
        }

        static Object Blank(string path, Type type)
        {
            string n = Path.GetFileName(path);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                EngineLoop.templateDepth++;
                try { return new GameObject(n); } finally { EngineLoop.templateDepth--; }
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                EngineLoop.templateDepth++;
                try { return new GameObject(n).AddComponent(type); } finally { EngineLoop.templateDepth--; }
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = n };
            if (type == typeof(AudioClip)) return AudioClip.Create(n, 44100, 1, 44100, false);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = n; return so; }
            // Apart from TextAsset and abstract types, a missing resource still yields a
            // placeholder here.
            if (type == typeof(TextAsset) || type.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = n;
            return o;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object r = null;
            if (assets.TryGetValue(path, out var asset)) r = asset();
            if (r == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))) r = LoadText(path);
            if (r == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance)))
            {
                var go = LoadPrefab(path);
                if (go != null) r = systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) ? go : (Object)go.GetComponent(systemTypeInstance);
            }
            if (r == null && systemTypeInstance == typeof(Object) && path.StartsWith("Fonts/")) systemTypeInstance = typeof(Font); // a font asset
            // When nothing matches the path, the stub returns a blank object of the asked type
            // instead of null, which Unity returns for a missing resource. Code that checks for
            // null therefore never sees a missing asset here.
            if (r == null) r = Blank(path, systemTypeInstance);
            if (r != null) cache[key] = r;
            return r;
        }
        /// <summary>
        /// LoadAll yields at most the one object at that exact path, while Unity returns every
        /// matching asset in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { var o = Load<T>(path); return o == null ? new T[0] : new[] { o }; }
        public static Object[] LoadAll(string path) { var o = Load(path); return o == null ? new Object[0] : new[] { o }; }
        /// <summary>
        /// A built-in resource is always a blank placeholder named after the path.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Blank(path, typeof(T)); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var l = EngineLoop.FindObjects(typeof(T), true).Cast<T>().ToList();
            foreach (var t in templates.Values) if (t) l.AddRange(t.GetComponentsInChildren<T>(true));
            return l.ToArray();
        }
        /// <summary>
        /// Unloading does nothing here, and UnloadUnusedAssets reports itself as finished at once.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get { return EngineLoop.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
        public static Camera[] allCameras { get { return EngineLoop.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
        public static Camera current { get { return main; } }

        float m_aspect = -1f;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; } set { m_aspect = value; } }
        public void ResetAspect() { m_aspect = -1f; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// The conversions always use the orthographic size and aspect, even when orthographic is
        /// false. A perspective camera in Unity would map points through its field of view instead.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((p.x / Screen.width - 0.5f) * 2f * w, (p.y / Screen.height - 0.5f) * 2f * h, p.z);
            return CoreMath.Add(c, CoreMath.Rotate(transform.rotation, local));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = CoreMath.Rotate(CoreMath.Inverse(transform.rotation), CoreMath.Sub(p, transform.position));
            float h = orthographicSize, w = h * aspect;
            return new Vector3((local.x / (2f * w) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string m_name; readonly int m_index;
        internal Scene(string name, int index) { m_name = name; m_index = index; }
        public string name { get { return m_name; } }
        public int buildIndex { get { return m_index; } }
        /// <summary>
        /// A scene counts as loaded whenever its index is not negative; Unity tracks the real load
        /// state.
        /// </summary>
        public bool isLoaded { get { return m_index >= 0; } }
        public string path { get { return "Assets/Scenes/" + m_name + ".unity"; } }
        public bool IsValid() { return m_index >= 0; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return EngineLoop.scenes.Count; } }
        public static Scene GetActiveScene() { return EngineLoop.activeScene; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, -1, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(null, sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName, -1, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, -1, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(null, sceneBuildIndex, mode); }

        static AsyncOperation Queue(string name, int index, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.pendingLoads.Add(() => EngineLoop.LoadScene(name, index, mode, op));
            return op;
        }

        internal static void Reset() { sceneLoaded = null; }
        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { var h = sceneLoaded; if (h != null) h(scene, mode); }
    }
}
