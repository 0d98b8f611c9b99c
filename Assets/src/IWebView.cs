using System;

/// <summary>
/// A web view contract that shows content from data or from a URL and passes init and update
/// parameters. It starts purchases by placement id, reports its lifecycle and errors through
/// settable Actions, and routes custom URL schemes to callbacks.
/// </summary>
public interface IWebView
{
    bool IsWebViewActive { get; }
    Action OnCreated { get; set; }
    Action OnPageReady { get; set; }
    Action OnHide { get; set; }
    Action<string> OnError { get; set; }

    void Init();
    void SetInitParameters(string parameters);
    void UpdateParameters(string parameters);
    void Buy(string placementId);
    void ShowWebViewWithData(string data);
    void ShowWebViewWithUrl(string url);
    void HideWebView();
    void GoBack();
    void SetCustomSchemeCallback(string scheme, Action<string> callback);
    void ShowFader();
    void HideFader();
    void SimulateTap(int x, int y);
    void Reload();
    void SetLogNeeded(bool isNeedLog);
}
