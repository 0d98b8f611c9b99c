// Stand-in for the Unity engine (UnityEngine): EngineHost, the console host's handle on the engine (init, scene and prefab tables, frames, input, dump, log).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly object s_logLock = new object();
        public static Action<string> Log { get; set; } = Console.WriteLine;
        public static string AppStrategy { get; set; }
        public static string DataFolder { get; private set; }
        public static string ProjectRoot { get; private set; }
        /// <summary>The product folder whose StreamingAssets a per-product build ships (Assets/FOLDER/StreamingAssets); null: Assets/StreamingAssets.</summary>
        public static string ProductFolder { get { return Application.s_product; } set { Application.s_product = value; } }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Set by the host: what Dump prints after a component of a type the engine can't name (the label a game's animation player plays); null: nothing.</summary>
        public static Func<Component, string> Describe { get; set; }
        public static SystemLanguage SystemLanguage { get { return Application.s_language; } set { Application.s_language = value; } }
        public static NetworkReachability Reachability { get { return Application.s_reach; } set { Application.s_reach = value; } }

        /// <summary>As the native side's UnitySendMessage: delivered at the start of the next frame to the active object of that name.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            lock (EngineLoop.nativeMessages) EngineLoop.nativeMessages.Add(() =>
            {
                var go = GameObject.Find(objectName);
                if (go == null) Debug.LogWarning("UnitySendMessage: no object " + objectName);
                else go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
            });
        }

        internal static void WriteLog(string line)
        {
            lock (s_logLock) { var l = Log; if (l != null) l(line); }
        }

        public static void Init(string dataFolder, string projectRoot)
        {
            if (DataFolder != null) PlayerPrefs.Flush();
            DataFolder = Path.GetFullPath(dataFolder);
            ProjectRoot = Path.GetFullPath(projectRoot);
            Directory.CreateDirectory(DataFolder);
            Application.s_data = DataFolder;
            Application.s_root = ProjectRoot;
            QuitRequested = false;
            EngineLoop.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            Physics2D.Reset();
            EventSystems.EventSystem.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build)
        {
            EngineLoop.scenes.RemoveAll(s => s.Key == name);
            EngineLoop.scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build));
            SortScenes();
        }

        /// <summary>The build settings' first scenes (as the product's ScenesPath lists them): their build indices come first, in this order.</summary>
        public static string[] BuildOrder { get { return s_buildOrder; } set { s_buildOrder = value ?? new string[0]; SortScenes(); } }
        static string[] s_buildOrder = new string[0];

        static void SortScenes()
        {
            var sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(EngineLoop.scenes, s => Array.IndexOf(s_buildOrder, s.Key) < 0 ? int.MaxValue : Array.IndexOf(s_buildOrder, s.Key)));
            EngineLoop.scenes.Clear();
            EngineLoop.scenes.AddRange(sorted);
        }

        public static void RegisterPrefab(string resourcePath, Func<GameObject> build) { Resources.prefabs[resourcePath] = build; }
        public static void RegisterAsset(string resourcePath, Func<Object> build) { Resources.assets[resourcePath] = build; }

        public static void Frame() { EngineLoop.Frame(); }
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) EngineLoop.Frame(); }

        static Input.FrameInput Touch(float x, float y, TouchPhase phase, Vector2 delta)
        {
            return new Input.FrameInput { touch = new UnityEngine.Touch { fingerId = 0, position = new Vector2(x, y), rawPosition = new Vector2(x, y), deltaPosition = delta, phase = phase, tapCount = 1 } };
        }

        public static void Tap(float x, float y)
        {
            Input.queue.Enqueue(Touch(x, y, TouchPhase.Began, new Vector2(0f, 0f)));
            Input.queue.Enqueue(Touch(x, y, TouchPhase.Ended, new Vector2(0f, 0f)));
        }

        public static void Drag(float x1, float y1, float x2, float y2, int frames = 10)
        {
            FingerPath(Math.Max(1, frames), new Vector2(x1, y1), new Vector2(x2, y2));
        }

        /// <summary>One finger pressed at the first point, moved through the others (a few frames per leg), released at the last.</summary>
        public static void DragPath(params Vector2[] points) { FingerPath(4, points); }

        static void FingerPath(int framesPerLeg, params Vector2[] points)
        {
            Input.queue.Enqueue(Touch(points[0].x, points[0].y, TouchPhase.Began, new Vector2(0f, 0f)));
            for (int leg = 1; leg < points.Length; leg++)
                for (int i = 1; i <= framesPerLeg; i++)
                {
                    Vector2 a = points[leg - 1], b = points[leg], p = a + (b - a) * ((float)i / framesPerLeg), q = a + (b - a) * ((float)(i - 1) / framesPerLeg);
                    Input.queue.Enqueue(Touch(p.x, p.y, TouchPhase.Moved, p - q));
                }
            Vector2 end = points[points.Length - 1];
            Input.queue.Enqueue(Touch(end.x, end.y, TouchPhase.Ended, new Vector2(0f, 0f)));
        }

        public static void Key(KeyCode key)
        {
            if (Input.queue.Count == 0) Input.queue.Enqueue(new Input.FrameInput());
            Input.queue.Peek().keys.Add(key);
        }

        /// <summary>Finds the active GameObject at "A/B/C" and presses it as Unity's EventSystem would: pointer down, up and click
        /// to every handler on it (a Button or Toggle is one, beside the project's own); false if not found.</summary>
        public static bool Click(string path)
        {
            var go = EngineLoop.FindGameObject(path.Contains("/") ? "/" + path.TrimStart('/') : path);
            if (go == null) { Debug.LogError("Click: no active object at '" + path + "'"); return false; }
            // No raycast picks the target and the press position is the object's world x and y,
            // not a screen point, so the object named by path gets the events even where another
            // covers it, unlike Unity's EventSystem, which sends presses to what its raycasters
            // hit.
            var p = go.m_transform.position;
            var data = new EventSystems.PointerEventData(null) { position = new Vector2(p.x, p.y), pressPosition = new Vector2(p.x, p.y), eligibleForClick = true, clickCount = 1, pointerPress = go, pointerEnter = go };
            var a = EventSystems.EventSystem.Execute<EventSystems.IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
            var b = EventSystems.EventSystem.Execute<EventSystems.IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
            var c = EventSystems.EventSystem.Execute<EventSystems.IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
            if (a == null && b == null && c == null) { Debug.LogWarning("Click: '" + path + "' has no button or pointer handler"); return false; }
            return true;
        }

        public static void Pause(bool paused)
        {
            EngineLoop.Broadcast("OnApplicationPause", paused);
            EngineLoop.Broadcast("OnApplicationFocus", !paused);
        }

        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var r in EngineLoop.Roots()) Dump(sb, r, 0);
            return sb.ToString();
        }

        static void Dump(StringBuilder sb, GameObject g, int depth)
        {
            sb.Append(' ', depth * 2).Append(g.name).Append(g.m_activeSelf ? "" : " (inactive)");
            sb.Append(" [").Append(string.Join(", ", g.m_components.Select(c => c.GetType().Name))).Append(']');
            foreach (var c in g.m_components)
            {
                string text = c is UI.Text t ? t.text : c is TextMesh tm ? tm.text : null;
                if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                var described = Describe != null ? Describe(c) : null;
                if (!string.IsNullOrEmpty(described)) sb.Append(' ').Append(described);
                if (c is Camera cam) sb.Append(" at ").Append(g.m_transform.position).Append(" size ").Append(cam.orthographicSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            sb.Append('\n');
            foreach (var ch in g.m_transform.m_children) Dump(sb, ch.m_go, depth + 1);
        }
    }
}
