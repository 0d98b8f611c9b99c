// Stands in for Stan's Assets' Google Analytics for Android: logs the tracking calls.
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    /// <summary>
    /// Ignored here, where the plug-in sends every hit under this tracking ID.
    /// </summary>
    public void SetTrackerID(string trackingID)
    {
    }

    public void EnableAdvertisingIdCollection(bool mode)
    {
    }

    public void StartTracking()
    {
        Debug.Log("GoogleAnalytics: tracking");
    }

    public void SendEvent(string category, string action, string label, long value)
    {
        Debug.Log("GoogleAnalytics: " + category + " " + action + " " + label + " " + value);
    }

    public void SendTransaction(string transactionId, string sku, float price, string productType, string currencyCode)
    {
        Debug.Log("GoogleAnalytics: transaction " + sku + " " + price + " " + currencyCode);
    }
}
