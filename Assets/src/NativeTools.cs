/*
 * Static bridge from game code to Android Java helpers: a lazily created storage object for load
 * and save, a video player class, and a web view managed through AndroidWebView. Storage calls
 * choose their Java method name from the current app topic and pass the current activity each
 * time. ShowWebView and the hide paths share isBusy and the InputBlocker state, so one web view is
 * shown at a time and input stays blocked while it is open. The web view GameObject is destroyed
 * when the view reports hiding or an error, so the next access builds a fresh one.
 */
using UnityEngine;

public class NativeTools
{
    #region Constants
    private const string TOOLS_CLASS_PATH = "com.velnezo.tools.HackStorage";
    private const string VIDEO_PLAYER_CLASS_PATH = "com.velnezo.tools.AndroidVideoPlayer";
    private const string UNITY_CLASS_PATH = "com.unity3d.player.UnityPlayer";

	private const string LOAD_METHOD_NAME = "Load";
	private const string SAVE_METHOD_NAME = "Save";
	private const string FILE_EXISTS_METHOD_NAME = "IsFileExists";

    private const string INTRO_VIDEO_METHOD_NAME = "PlayIntroVideo";
    private const string PAYWALL_VIDEO_METHOD_NAME = "PlayPaywallVideo";

    private const string UNIQ_MEYHOD_POSTFIX = "ByBundle";
    #endregion

    #region Variables
    private static AndroidJavaObject javaObject;
    #endregion
	
    /// <summary>
    /// Set while a web view is open through ShowWebView; further ShowWebView calls are ignored
    /// until a hide path clears it.
    /// </summary>
    public static bool isBusy = false;

	private static GameObject webViewGameObject;
    private static IWebView webView;
    
    #region Property
    /// <summary>
    /// Created on first use and reused by all storage calls.
    /// </summary>
    private static AndroidJavaObject JavaObject
    {
        get { return javaObject ?? (javaObject = new AndroidJavaObject(TOOLS_CLASS_PATH)); }
    }

    /// <summary>
    /// Any access, including through IsWebViewActive, creates and initializes the GameObject and
    /// component when none exists.
    /// </summary>
    private static IWebView WebView
    {
        get
        {
            if (webViewGameObject == null)
            {
                // This object's name is what AndroidWebView hands to the native side as its
                // callback target.
                webViewGameObject = new GameObject("BraredexWebView");
                webView = webViewGameObject.AddComponent<AndroidWebView>();
                webView.Init();
            }
            return webView;
        }
    }
    #endregion

	public static string Load()
	{
        // How hack it is?
        string currentTopic = GameModel.SettingsWrapper.App.Topic;

        AndroidJavaClass unityClass = new AndroidJavaClass(UNITY_CLASS_PATH);
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

	    // For the two listed topics the suffix comes from app settings; every other topic uses the
	    // fixed suffix, so Load becomes LoadByBundle. Save and IsFileExists follow the same rule.
	    if (currentTopic == "weldano" || currentTopic == "math-kindergarten")
	    {
            return JavaObject.Call<string>(LOAD_METHOD_NAME + GameModel.SettingsWrapper.App.MethodPostfix, new object[] { activity });
	    }
        else
        {
            return JavaObject.Call<string>(LOAD_METHOD_NAME + UNIQ_MEYHOD_POSTFIX, new object[] { activity });
        }
	}

    public static void Save(string s)
	{
        // How hack it is?
        string currentTopic = GameModel.SettingsWrapper.App.Topic;

        AndroidJavaClass unityClass = new AndroidJavaClass(UNITY_CLASS_PATH);
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        if (currentTopic == "weldano" || currentTopic == "math-kindergarten")
        {
            // Unlike Load, the data string comes before the activity.
            JavaObject.Call(SAVE_METHOD_NAME + GameModel.SettingsWrapper.App.MethodPostfix, new object[] { s, activity });   
        }
        else
        {
            JavaObject.Call(SAVE_METHOD_NAME + UNIQ_MEYHOD_POSTFIX, new object[] { s, activity });
        }
	}


    public static bool IsFileExists()
    {
        // How hack it is?
        string currentTopic = GameModel.SettingsWrapper.App.Topic;

        AndroidJavaClass unityClass = new AndroidJavaClass(UNITY_CLASS_PATH);
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        if (currentTopic == "weldano" || currentTopic == "math-kindergarten")
        {
            return JavaObject.Call<bool>(FILE_EXISTS_METHOD_NAME + GameModel.SettingsWrapper.App.MethodPostfix, new object[] { activity });
        }
        else
        {
            return JavaObject.Call<bool>(FILE_EXISTS_METHOD_NAME + UNIQ_MEYHOD_POSTFIX, new object[] { activity });
        }
    }

    public static void PlayIntroVideo(string localization)
    {
        string modifiedLocalization = GetLocalization(localization);
        AndroidJavaClass unityClass = new AndroidJavaClass(UNITY_CLASS_PATH);
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass pluginClass = new AndroidJavaClass(VIDEO_PLAYER_CLASS_PATH);
        // The audio name comes from the mapped localization, e.g. Ko under the second listed topic
        // gives Intro_main_En.mp3.
        pluginClass.CallStatic(INTRO_VIDEO_METHOD_NAME, new object[]{"intro.mp4", "Intro_main_" + modifiedLocalization + ".mp3", activity});
    }

    // This function need until we don't havve one language
	// map from different locations
    private static string GetLocalization(string localization)
    {
        // Only the second listed topic changes the value: Zn, Ko and Ja fall back to En, and
        // anything else is returned as given.
        if (GameModel.SettingsWrapper.App.Topic == "weldano")
        {
            return  localization;
        }
        if (GameModel.SettingsWrapper.App.Topic == "math-kindergarten")
        {
            if (localization == "Zn" || localization == "Ko" || localization == "Ja" )
            {
                return "En";
            }
            else
            {
                return localization;
            }
        }
        else
        {
            return localization;
        }
    }

    public static void PlayVideo(string videoPath, string audioPath, string gameObjectName, string methodName)
    {
        AndroidJavaClass unityClass = new AndroidJavaClass(UNITY_CLASS_PATH);
        AndroidJavaObject activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass pluginClass = new AndroidJavaClass(VIDEO_PLAYER_CLASS_PATH);
        pluginClass.CallStatic(PAYWALL_VIDEO_METHOD_NAME, new object[] { videoPath, audioPath, activity, gameObjectName, methodName });
    }

	public static bool IsWebViewActive
    {
        get
        {
            return WebView.IsWebViewActive;
        }
    }

    public static void ShowWebView(string url)
    {
        if (isBusy)
        {
            return;
        }

	    // In the editor the URL opens in the system browser, and no busy or input-block state is
	    // set.
	    if (Application.isEditor)
	    {
            Application.OpenURL(url);
            return;
	    }

        isBusy = true;
        InputBlocker.Instance.SetBlockedState(true, typeof(NativeTools));
        // Handlers are reassigned on each show; errors end in the same teardown as hiding.
        WebView.OnError = OnPageError;
        WebView.OnHide = OnWebViewHided;
            
        WebView.ShowWebViewWithUrl(url);
    }

    public static void HideWebView()
    {
        // This path unblocks input and clears isBusy but keeps the GameObject; only OnWebViewHided
        // destroys it.
        WebView.HideWebView();
        isBusy = false;
		InputBlocker.Instance.SetBlockedState(false, typeof(NativeTools));
    }

    /// <summary>
    /// Both static references are cleared so the WebView property recreates the view on next
    /// access.
    /// </summary>
    private static void OnWebViewHided()
    {
        webView = null;
        GameObject.Destroy(webViewGameObject);
        webViewGameObject = null;
        InputBlocker.Instance.SetBlockedState(false, typeof(NativeTools));
        isBusy = false;
    }

    private static void OnPageError(string error)
    {
        Debug.LogWarningStatistics("WebView on paywall can't be opened due message = "+ error);
        OnWebViewHided();
    }

    public static string GetGoogleAdvertisingID()
    {
        return string.Empty;
    }
}
