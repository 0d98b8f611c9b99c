/*
 * Sets up AppsFlyer tracking once per process from the app settings key and reports level
 * milestones to it. Awake configures the SDK, registers the callback targets and tracks the app
 * launch. TrackLevelAchieved sends a rich event only after that setup found a key, and never in
 * the editor. PostTimedEvent counts successful level completions in PlayerPrefs and reports the
 * third and the sixth.
 */
using UnityEngine;

public class AppsFlyerModule : MonoBehaviour, IBaseStatisticsAgent
{
    /// <summary>
    /// Static, so only the first instance's Awake configures the SDK and every later instance
    /// returns early.
    /// </summary>
    private static bool isInited = false;
    private static string appsFlyerKey = null;

    void Awake()
    {
        var cfg_appsFlyerKey = GameModel.SettingsWrapper.App.AppsFlyerKey;

        if (isInited) return;
        else isInited = true;
        // With an empty key the module still counts as inited, but appsFlyerKey stays null, so
        // TrackLevelAchieved sends nothing for the rest of the process.
        if (string.IsNullOrEmpty(cfg_appsFlyerKey)) return;
        appsFlyerKey = cfg_appsFlyerKey;
        AppsFlyer.setAppsFlyerKey(cfg_appsFlyerKey);
        AppsFlyer.setAppID(Application.bundleIdentifier);
        AppsFlyer.setIsDebug(false);
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.trackAppLaunch();
    }

    public static void TrackLevelAchieved(int level)
    {
        if (!isInited || string.IsNullOrEmpty(appsFlyerKey)) return;
        if (Application.isEditor) return;

        var eventName = "af_level_achieved";
        System.Collections.Generic.Dictionary<string, string> eventValues = new System.Collections.Generic.Dictionary<string, string>();
        eventValues.Add("af_level", level.ToString());
        eventValues.Add("af_score", level.ToString());
        AppsFlyer.trackRichEvent(eventName, eventValues);
    }

    public void PostInstantEvent(StatisticInstantEvent statEvent, System.Collections.Generic.Dictionary<StatisticParam, object> statParams)
    {

    }

    public void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, System.Collections.Generic.Dictionary<StatisticParam, object> statParams)
    {
        if (statEvent == StatisticTimedEvent.Level && state == StatisticTimedEventState.End)
        {
            // The State entry must be present and must be a string, or the indexer or the cast
            // throws.
            string success = (string)statParams[StatisticParam.State];
            if (success == "success")
            {
                // The count survives restarts. For example, going from 2 to 3 sends level 3, going
                // from 5 to 6 sends level 6, and any count past 6 sends nothing.
                ++LevelFirstTimeCompleteCount;
                if (LevelFirstTimeCompleteCount == 3)
                {
                    TrackLevelAchieved(3);
                }
                else if (LevelFirstTimeCompleteCount == 6)
                {
                    TrackLevelAchieved(6);
                }
            }
        }
    }

    public int LevelFirstTimeCompleteCount
    {
        get
        {
            return PlayerPrefs.GetInt("LevelFirstTimeCompleteCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LevelFirstTimeCompleteCount", value);
        }
    }

}
