/*
 * InstantiateWebView returns null, so callers get no IWebView from it.
 */
using UnityEngine;

public static class WebViewFactory
{
	public static IWebView InstantiateWebView()
	{
        return null;
	}
}
