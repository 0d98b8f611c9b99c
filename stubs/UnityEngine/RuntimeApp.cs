// Stand-in for the Unity engine (UnityEngine): Time, Application, Screen, SystemInfo, Debug and the platform enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Step;
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float maximumDeltaTime { get; set; } = 0.333f;

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = 0f; timeScale = 1f; fixedDeltaTime = Step; frameCount = 0; }
        /// <summary>
        /// Each frame advances by a fixed 1/60 s, whatever the real elapsed time. So deltaTime,
        /// realtimeSinceStartup and the other clocks built on these count frames, unlike Unity,
        /// where they follow the wall clock.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step; unscaledTime += Step;
            deltaTime = Step * timeScale; time += deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, TizenPlayer = 23, PS4 = 25, XboxOne = 27, tvOS = 31
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
        Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static string s_data = "", s_root = "";
        public static string persistentDataPath { get { return s_data; } }
        public static string temporaryCachePath { get { return System.IO.Path.Combine(s_data, "cache"); } }
        public static string dataPath { get { return System.IO.Path.Combine(s_root, "Assets"); } }
        internal static string s_product;
        public static string streamingAssetsPath { get { return System.IO.Path.Combine(s_root, "Assets", s_product ?? "", "StreamingAssets"); } }
        /// <summary>
        /// platform, isEditor, isMobilePlatform, version and the names below are fixed values in
        /// this stub, whereas Unity reports the real player and build settings.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static string version { get { return "1.0.0"; } }
        public static string bundleIdentifier { get { return "com.example.mathgame"; } }
        public static string productName { get { return "Math Game"; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        internal static SystemLanguage s_language = SystemLanguage.English;
        public static SystemLanguage systemLanguage { get { return s_language; } }
        internal static NetworkReachability s_reach = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static NetworkReachability internetReachability { get { return s_reach; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// OpenURL, ExternalEval and ExternalCall only write a log line here; Unity would open the
        /// link or call into the hosting page.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.WriteLog("[OpenURL] " + url); }
        public static void ExternalEval(string script) { EngineHost.WriteLog("[ExternalEval] " + script); }
        public static void ExternalCall(string functionName, params object[] args) { EngineHost.WriteLog("[ExternalCall] " + functionName); }
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            EngineLoop.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void Reset() { logMessageReceived = null; logMessageReceivedThreaded = null; s_language = SystemLanguage.English; s_reach = NetworkReachability.ReachableViaLocalAreaNetwork; targetFrameRate = -1; s_product = null; }
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var threaded = logMessageReceivedThreaded;
            if (threaded != null) try { threaded(condition, stackTrace, type); } catch (Exception) { }
            var main = logMessageReceived;
            if (main != null) try { main(condition, stackTrace, type); } catch (Exception) { }
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        internal static int s_width = 1280, s_height = 720;
        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get; internal set; } = 160f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; } }
        /// <summary>
        /// Only the current size is listed and the refresh rate is always 60, unlike Unity, which
        /// lists the display's supported modes.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        /// <summary>
        /// The new size is visible at once here, while Unity applies a resolution change at the end
        /// of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_width = width; s_height = height; fullScreen = fullscreen; }
        internal static void Reset() { s_width = 1280; s_height = 720; dpi = 160f; fullScreen = true; orientation = ScreenOrientation.LandscapeLeft; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Every SystemInfo value is a fixed placeholder in this stub rather than the device's real
        /// data.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return "stand-in"; } }
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = type == LogType.Exception && message is Exception e ? e.StackTrace ?? "" : "";
            EngineHost.WriteLog("[" + type + "] " + text + (stack.Length > 0 ? "\n" + stack : ""));
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored in all these overloads, so nothing links the message to an
        /// object as Unity does in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// The drawing methods and Break do nothing here; in Unity they draw gizmo lines or pause
        /// the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    // The Java side: a class of that name among the loaded assemblies (the plug-ins' Java-side stand-ins) answers by reflection; else calls only log and return default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_class;
        object m_target;
        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            EngineHost.WriteLog("[Android] new " + className);
            var type = JavaType(className);
            if (type != null && !(type.IsAbstract && type.IsSealed)) m_target = Activator.CreateInstance(type, Unwrap(args));
        }
        protected AndroidJavaObject(string className, bool isClass) { m_class = className; }
        static Type JavaType(string name) { return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null); }
        static object[] Unwrap(object[] args) { return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.m_target ?? a : a).ToArray(); }
        T Send<T>(string member, object[] args)
        {
            EngineHost.WriteLog("[Android] " + m_class + "." + member);
            object r = null;
            var type = m_target != null ? m_target.GetType() : JavaType(m_class);
            var flags = BindingFlags.Public | (m_target != null ? BindingFlags.Instance : BindingFlags.Static);
            if (type != null)
            {
                var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (args ?? new object[0]).Length);
                var field = type.GetField(member, flags);
                if (method != null) r = method.Invoke(m_target, Unwrap(args));
                else if (field != null) r = field.GetValue(m_target);
            }
            if (r is T t) return t;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(r == null ? m_class : r.GetType().FullName, true) { m_target = r } : default(T);
        }
        public void Call(string methodName, params object[] args) { Send<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Send<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Send<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Send<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Send<T>(fieldName, null); }
        public T GetStatic<T>(string fieldName) { return Send<T>(fieldName, null); }
        /// <summary>
        /// Set and SetStatic ignore their arguments, so a Java-side field is never written, unlike
        /// Unity, which sets it through JNI.
        /// </summary>
        public void Set<T>(string fieldName, T val) { }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { EngineHost.WriteLog("[Android] class " + className); }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        /// <summary>
        /// Init only writes a log line; no crash reporting is set up.
        /// </summary>
        public static void Init(string cloudProjectId, string appVersion = "", string appUser = "")
        {
            EngineHost.WriteLog("[CrashReporting] Init " + cloudProjectId);
        }
    }
}
