/*
 * Wraps a native Android web view object, created through a Java static factory, behind the
 * IWebView interface. Init creates the Java object once and gives it this GameObject's name plus
 * five method names, which the native side uses to report creation, page loads, hiding, errors and
 * custom-scheme URLs to the private callback methods. The isWebViewActive flag is set by the
 * created callback and cleared on hide or destroy, and it gates most calls into page JavaScript.
 * Custom schemes are kept in a dictionary so each scheme is registered natively once and incoming
 * URLs reach the matching C# callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidWebView : MonoBehaviour, IWebView
{
    /// <summary>
    /// Paths of page script functions, handed to the native object together with the JSON or single
    /// parameter that goes with them.
    /// </summary>
    private const string INIT_METHOD_PATH = "javascript:api.init";
    private const string UPDATE_METHOD_PATH = "javascript:api.update";
    private const string BUY_METHOD_PATH = "javascript:api.buy";

    private const string SHOW_FADER_METHOD_PATH = "javascript:api.fader.show";
    private const string HIDE_FADER_METHOD_PATH = "javascript:api.fader.hide";

    /// <summary>
    /// True only after the native side reports the view was created, and false again on hide or
    /// DestroyWebView; the page-facing calls below do nothing while it is false.
    /// </summary>
    private bool isWebViewActive = false;
    private AndroidJavaObject webView;
    private readonly Dictionary<string, Action<string>> customSchemeCallbacks = new Dictionary<string, Action<string>>();

    #region Interfaces
    public bool IsWebViewActive
    {
        get { return isWebViewActive; }
    }

    public Action OnCreated { get; set; }
    public Action OnPageReady { get; set; }
    public Action OnHide { get; set; }
    public Action<string> OnError { get; set; }
    #endregion

    private void OnDestroy()
    {
        Deinit();
    }

    /// <summary>
    /// A second call while the Java object exists does nothing, so callbacks are registered once
    /// per instance.
    /// </summary>
    public void Init()
    {
        if (webView != null)
        {
            return;
        }
        CreateWebView();
    }

    /// <summary>
    /// Does nothing when no Java object exists, so both OnDestroy and an explicit call can run it.
    /// </summary>
    public void Deinit()
    {
        if (webView == null)
        {
            return;
        }
        DestroyWebView();
    }

    /// <summary>
    /// Dropped silently while the view is not active, so parameters sent before the created
    /// callback arrives are lost.
    /// </summary>
    public void SetInitParameters(string parameters)
    {
        if (isWebViewActive)
        {
            webView.Call("SendJsonToJavaScript", new object[] { INIT_METHOD_PATH, parameters });
        }
    }

    public void UpdateParameters(string parameters)
    {
        if (isWebViewActive)
        {
            webView.Call("SendJsonToJavaScript", new object[] { UPDATE_METHOD_PATH, parameters });
        }
    }

    public void Buy(string placementId)
    {
        if (isWebViewActive)
        {
            webView.Call("SendParameterToJavaScript", new object[] { BUY_METHOD_PATH, placementId });
        }
    }

    /// <summary>
    /// Not gated on the active flag because this opens the view, but Init must have run first or
    /// webView is null.
    /// </summary>
    public void ShowWebViewWithData(string data)
    {
        webView.Call("ShowWebViewWithData", new object[] { data });
    }

    public void ShowWebViewWithUrl(string url)
    {
        webView.Call("ShowWebViewWithUrl", new object[] { url });
    }

    public void HideWebView()
    {
        webView.Call("HideWebView");
    }

    public void GoBack()
    {
        if (isWebViewActive)
        {
            webView.Call("GoBack");
        }
    }

    public void ShowFader()
    {
        if (isWebViewActive)
        {
            webView.Call("CallSimpleJavaScript", new object[] { SHOW_FADER_METHOD_PATH });
        }
    }

    public void HideFader()
    {
        if (isWebViewActive)
        {
            webView.Call("CallSimpleJavaScript", new object[] { HIDE_FADER_METHOD_PATH });
        }
    }

    public void Reload()
    {
        if(isWebViewActive)
        {
            webView.Call("ReloadWebView");
        }
    }

    /// <summary>
    /// The active check runs after the one-second wait, so a view hidden during that wait receives
    /// no tap.
    /// </summary>
    public void SimulateTap(int x, int y)
    {
        DoAfterSeconds(1, () => {
            if (isWebViewActive)
            {
                webView.Call("SimulateTap", new object[] { x, y });
            }
        });
    }

    public void SetLogNeeded(bool isNeedLog)
    {
        if (isWebViewActive)
        {
            webView.Call("SetNeedLog", new object[] { isNeedLog });
        }
    }

    /// <summary>
    /// A null callback unregisters the scheme, and an empty or null scheme is ignored.
    /// </summary>
    public void SetCustomSchemeCallback(string scheme, Action<string> callback)
    {
        if (string.IsNullOrEmpty(scheme))
        {
            return;
        }

        if(callback != null)
        {
            AddCustomSchemeCallback(scheme, callback);
        }
        else
        {
            RemoveCustomSchemeCallback(scheme);
        }
    }

    #region Private
    /// <summary>
    /// Native registration happens only for a scheme not yet in the dictionary, while the entry is
    /// always overwritten, so registering the same scheme twice keeps the latest callback and tells
    /// the native side once.
    /// </summary>
    private void AddCustomSchemeCallback(string scheme, Action<string> callback)
    {
        if (!customSchemeCallbacks.ContainsKey(scheme))
        {
            webView.Call("AddCustomScheme", new object[] { scheme });
        }
        customSchemeCallbacks[scheme] = callback;
    }

    private void RemoveCustomSchemeCallback(string scheme)
    {
        // Remove returns false for an unknown scheme, so the native side is only told to drop
        // schemes it was given.
        if (customSchemeCallbacks.Remove(scheme))
        {
            webView.Call("RemoveCustomScheme", new object[] { scheme });
        }
    }

    private void CreateWebView()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass webViewClass = new AndroidJavaClass("com.velnezo.tools.BraredexWebView");
        webView = webViewClass.CallStatic<AndroidJavaObject>("CreateWebView", new object[] { activity });

        // Each event is routed to this GameObject's name and one of the private methods below, all
        // of which take a single string.
        webView.Call("SetShowCallback", new object[] { gameObject.name, "OnWebViewCreated" });
        webView.Call("SetUrlCallback", new object[] { gameObject.name, "OnWebViewUrlOpened" });
        webView.Call("SetHideCallback", new object[] { gameObject.name, "OnWebViewHide" });
        webView.Call("SetErrorCallback", new object[] { gameObject.name, "OnWebViewError" });
        webView.Call("SetCustomScehemesCallback", new object[] { gameObject.name, "OnWebViewCustomScheme" });
    }

    private void DestroyWebView()
    {
        // State is cleared right away instead of waiting for the hide callback.
        webView.Call("HideWebView");
        webView = null;
        isWebViewActive = false;
    }

    #region Callbacks
    private void OnWebViewCreated(string p)
    {
        isWebViewActive = true;
        if (OnCreated != null)
        {
            OnCreated();
        }
    }

    private void OnWebViewUrlOpened(string p)
    {
        if (OnPageReady != null)
        {
            OnPageReady();
        }
    }

    private void OnWebViewHide(string p)
    {
        isWebViewActive = false;
        if(OnHide != null)
        {
            OnHide();
        }
    }

    private void OnWebViewError(string p)
    {
        Debug.LogError("WebViewError: " + p);
        if(OnError != null)
        {
            OnError(p);
        }
    }

    private void OnWebViewCustomScheme(string p)
    {
        // new Uri throws on a string that is not an absolute URI; Uri.Scheme comes back lowercase,
        // so lookups use the lowercase scheme, and URLs with unregistered schemes are ignored.
        var uri = new Uri(p);
        string scheme = uri.Scheme;
        if(customSchemeCallbacks.ContainsKey(scheme))
        {
            customSchemeCallbacks[scheme](p);
        }
    }
    #endregion

    private void DoAfterSeconds(int seconds, Action callback)
    {
        // Loops until DateTime.Now passes the deadline, which holds the calling thread for the
        // whole delay before the callback runs.
        DateTime current = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < current)
        {
        }

        callback.InvokeSelf();
    }
    #endregion
}
