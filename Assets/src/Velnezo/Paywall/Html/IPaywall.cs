/*
 * Paywall logic behind a web view: it supplies init data, handles messages coming back from the
 * view, and loads update data asynchronously with an abort option. It raises Closed and
 * FaderNeeded.
 */
using System;
using System.Collections.Generic;

namespace Velnezo.Paywall.Html
{
    public interface IPaywall
    {
        event Action Closed;

        event Action<bool> FaderNeeded;

        PaywallTypes Type { get; }
        
        InitPaywallData GetInitData();
        void HandleMessageFromWebView(PaywallResponceData paywallResponceData);
        void LoadUpdateData(Action<Dictionary<string, UpdatePaywallData>> onCompleted);
        void AbortLoadingData();
    }
}
