// Stands in for the AppsFlyer Unity SDK: logs what it is asked to track.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appId)
    {
    }

    public static void setIsDebug(bool isDebug)
    {
    }

    public static void createValidateInAppListener(string objectName, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void loadConversionData(string objectName, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer: app launch");
    }

    /// <summary>
    /// The event values, which the SDK sends with the event, are dropped here.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: " + eventName);
    }
}
