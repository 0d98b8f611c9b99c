// Stands in for the Android (Java) side: the game's library com.velnezo.tools (video player, web view) and Unity's com.unity3d.player.UnityPlayer.
// Like the device, they answer through UnitySendMessage on a later frame: a played video ends at once; a shown web view reports OnWebViewCreated, then OnWebViewUrlOpened.
using System.Collections.Generic;
using UnityEngine;
using com.unity3d.player;

namespace com.velnezo.tools
{
    public static class AndroidVideoPlayer
    {
        public static void PlayIntroVideo(string videoPath, string audioPath, object activity)
        {
            Debug.Log("AndroidVideoPlayer: " + videoPath + " " + audioPath);
            UnityPlayer.UnitySendMessage("Init", "VideoCallback", string.Empty);
        }

        public static void PlayPaywallVideo(string videoPath, string audioPath, object activity, string gameObjectName, string methodName)
        {
            Debug.Log("AndroidVideoPlayer: " + videoPath + " " + audioPath);
            UnityPlayer.UnitySendMessage(gameObjectName, methodName, string.Empty);
        }
    }

    public class BraredexWebView
    {
        private readonly Dictionary<string, string[]> callbacks = new Dictionary<string, string[]>();
        private readonly List<string> schemes = new List<string>();

        public static BraredexWebView CreateWebView(object activity)
        {
            return new BraredexWebView();
        }

        public void SetShowCallback(string gameObjectName, string methodName) { callbacks["show"] = new[] { gameObjectName, methodName }; }
        public void SetUrlCallback(string gameObjectName, string methodName) { callbacks["url"] = new[] { gameObjectName, methodName }; }
        public void SetHideCallback(string gameObjectName, string methodName) { callbacks["hide"] = new[] { gameObjectName, methodName }; }
        public void SetErrorCallback(string gameObjectName, string methodName) { callbacks["error"] = new[] { gameObjectName, methodName }; }
        public void SetCustomScehemesCallback(string gameObjectName, string methodName) { callbacks["scheme"] = new[] { gameObjectName, methodName }; }

        public void ShowWebViewWithUrl(string url)
        {
            Debug.Log("WebView: " + url);
            ShowPage(url.StartsWith("file://") && System.IO.File.Exists(url.Substring(7)) ? System.IO.File.ReadAllText(url.Substring(7)) : string.Empty);
            Callback("show", string.Empty);
            Callback("url", url);
        }

        public void ShowWebViewWithData(string data)
        {
            Callback("show", string.Empty);
            Callback("url", string.Empty);
        }

        public void HideWebView()
        {
            if (page != null) Object.Destroy(page);
            page = null;
            Callback("hide", string.Empty);
        }

        // The shown page's links, as buttons under "WebViewPage" named by their text: pressing one hands a link to a registered custom scheme to the scheme callback, as the device's web view does.
        private GameObject page;

        private void ShowPage(string html)
        {
            if (page != null) Object.Destroy(page);
            page = new GameObject("WebViewPage");
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(html, "<a href=\"([^\"]+)\"[^>]*>([^<]*)</a>"))
            {
                string link = m.Groups[1].Value;
                var button = new GameObject(m.Groups[2].Value.Trim());
                button.transform.parent = page.transform;
                button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { if (schemes.Contains(link.Split(':')[0])) Callback("scheme", link); });
            }
        }

        public void AddCustomScheme(string scheme) { schemes.Add(scheme); }
        public void RemoveCustomScheme(string scheme) { schemes.Remove(scheme); }

        public void SendJsonToJavaScript(string method, string json) { Debug.Log("WebView JS: " + method + "(" + json + ")"); }
        public void SendParameterToJavaScript(string method, string parameter) { Debug.Log("WebView JS: " + method + "(" + parameter + ")"); }
        public void CallSimpleJavaScript(string method) { Debug.Log("WebView JS: " + method + "()"); }
        /// <summary>
        /// Navigation, reload and taps do nothing here, and the error callback is never sent,
        /// whereas the device's web view acts on them.
        /// </summary>
        public void GoBack() { }
        public void ReloadWebView() { }
        public void SimulateTap(int x, int y) { }
        public void SetNeedLog(bool isNeedLog) { }

        private void Callback(string kind, string message)
        {
            string[] target;
            if (callbacks.TryGetValue(kind, out target)) UnityPlayer.UnitySendMessage(target[0], target[1], message);
        }
    }
}

namespace com.unity3d.player
{
    // UnityPlayer.UnitySendMessage: hands on to the engine, which delivers it to the GameObject on the next frame.
    public class UnityPlayer
    {
        public static readonly object currentActivity = new object();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineHost.UnitySendMessage(gameObjectName, methodName, message);
        }
    }
}
