/*
 * Sends a narrow set of game statistics to Google Analytics: trial-subscription purchases and the
 * third and sixth successful level ends. GoogleAnalyticsAgent is a MonoBehaviour that starts the
 * Android tracker in Awake, and only when a Google Analytics key is configured. Every Post method
 * checks the same key, so the tracker is never used when it was not created. GA_Android forwards
 * to the native Android plugin. GA_Web runs analytics.js commands in the hosting page through
 * Application.ExternalEval.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class GoogleAnalyticsAgent : MonoBehaviour, IBaseStatisticsAgent {
    private IGoogleAnalytics googleAnalytics;

    /// <summary>
    /// Persisted in PlayerPrefs so the count survives restarts; each get and set reads or writes
    /// the stored value directly.
    /// </summary>
    public int LevelFirstTimeCompleteCount {
        get{ return PlayerPrefs.GetInt("LevelFirstTimeCompleteCount_GA", 0); }
        set{ PlayerPrefs.SetInt("LevelFirstTimeCompleteCount_GA", value); }
    }

    /// <summary>
    /// Without a key, googleAnalytics stays null; the matching key checks in the Post methods keep
    /// it from being used.
    /// </summary>
    private void Awake() {
        if (string.IsNullOrEmpty(GameModel.SettingsWrapper.App.GoogleAnalyticsKey))
            return;
        
        googleAnalytics = new GA_Android();

        googleAnalytics.StartTracking();
    }

    public void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams) {
        if (string.IsNullOrEmpty(GameModel.SettingsWrapper.App.GoogleAnalyticsKey))
            return;
        
        // The && order means Type is only read for GooglePurchaseResponse events; a missing Type,
        // Success or Details entry then throws KeyNotFoundException, and a value of the wrong type
        // fails the cast.
        if (statEvent == StatisticInstantEvent.GooglePurchaseResponse && (PaymentType.TrialSubscription == (PaymentType)statParams[StatisticParam.Type])) {
            var success = (bool)statParams[StatisticParam.Success];
            if (success) {
                var details = statParams[StatisticParam.Details];
                if (details != null) {
                    TrackPurchase((GooglePurchaseTemplate)details);
                }
            }
        }
    }

    public void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams) {
        if (string.IsNullOrEmpty(GameModel.SettingsWrapper.App.GoogleAnalyticsKey))
            return;
        
        // Counts every Level End whose State is "success", and reads State without checking that
        // the key is present.
        if (statEvent == StatisticTimedEvent.Level && state == StatisticTimedEventState.End) {
            var levelState = (string)statParams[StatisticParam.State];
            if (levelState == "success") {
                // The increment reads, adds one and writes back to PlayerPrefs.
                LevelFirstTimeCompleteCount++;

                // Fires only when the count reaches exactly 3 or 6; for example, counts 1, 2, 4, 5
                // and 7 onward send nothing.
                if (LevelFirstTimeCompleteCount == 3) {
                    TrackLevel(3);
                }
                else if (LevelFirstTimeCompleteCount == 6) {
                    TrackLevel(6);
                }
            }
        }
    }

    private void TrackPurchase(GooglePurchaseTemplate product) {
        googleAnalytics.TrackPurchase(product);
    }

    private void TrackLevel(int levelCount) {
        googleAnalytics.TrackLevel(levelCount);
    }
}

#region GoogleAnalytics Platform Specific
public class GA_Android : IGoogleAnalytics {
    private AndroidGoogleAnalytics analyticsNative;

    #region IGoogleAnalytics methods
    public void StartTracking() {
        // The tracker ID is configured, and advertising-ID collection turned off, before
        // StartTracking. DontDestroyOnLoad keeps the plugin's GameObject alive across scene loads.
        analyticsNative = AndroidGoogleAnalytics.Instance;

        ConfigurateAnalytics(analyticsNative);
        UnityEngine.Object.DontDestroyOnLoad(analyticsNative.gameObject);

        analyticsNative.StartTracking();
    }

    public void TrackPurchase(GooglePurchaseTemplate product) {
        // Price, product type and currency come from the paywall data looked up by SKU, not from
        // the purchase template.
        var productInfo = GameModel.PaywallInfo.GetPurchaseInfoByProductId(product.SKU);

        // A fresh Guid for each call gives every sent transaction its own id.
        var uniqueId = Guid.NewGuid();

        analyticsNative.SendTransaction(uniqueId.ToString(), product.SKU, productInfo.priceFloat, productInfo.productType, 
            productInfo.currencyCode.ToUpper());
    }

    public void TrackLevel(int levelCount) {
        analyticsNative.SendEvent("Application", "LevelAchieved", "<levelIndex>", levelCount);
    }
    #endregion

    #region Private methods
    private void ConfigurateAnalytics(AndroidGoogleAnalytics googleAnalyticsV4) {
        googleAnalyticsV4.SetTrackerID(GameModel.SettingsWrapper.App.GoogleAnalyticsKey);
        googleAnalyticsV4.EnableAdvertisingIdCollection(false);
    }
    #endregion
}

public class GA_Web : IGoogleAnalytics {
    public void StartTracking() {
        var googleKey = GameModel.SettingsWrapper.App.GoogleAnalyticsKey;
        // Creates the tracker, then loads the ecommerce plugin that the ecommerce commands in
        // TrackPurchase use.
        Application.ExternalEval("ga('create','" + googleKey + "','auto')");
        Application.ExternalEval("ga('require', 'ecommerce', 'ecommerce.js')");
    }

    public void TrackPurchase(GooglePurchaseTemplate product) {
        var transactionParameters = new Dictionary<string, string>{
            {"id",          product.orderId},
            {"affiliation", "VelneZo"},    //store or affiliation name
            {"revenue",     "28.8"},
            {"shipping",    "0.00"},        //shipping
            {"tax",         "1.89"}       //tax
        };

        var itemParameters = new Dictionary<string, string>{
            {"id",          product.orderId},
            {"name",        product.packageName},
            {"sku",         product.SKU},   //product identificator
            {"category",    "Subscription"},
            {"price",       "10"},
            {"quantity",    "1"}
        };

        // Adds the transaction, then its item, then sends them together with ecommerce:send.
        var transactionString = GetStringOfDictionary(transactionParameters);
        Application.ExternalEval("ga('ecommerce:addTransaction'," + transactionString + ")");

        var itemString = GetStringOfDictionary(itemParameters);
        Application.ExternalEval("ga('ecommerce:addItem'," + itemString + ")");

        Application.ExternalEval("ga('ecommerce:send')");
    }

    /// <summary>
    /// Turns the dictionary into a JavaScript object literal with single-quoted keys and values;
    /// for example {"a":"x","b":"y"} becomes {'a':'x','b':'y'}.
    /// </summary>
    private string GetStringOfDictionary(Dictionary<string, string> parameters) {
        var stringDictionary = new StringBuilder();
        stringDictionary.Append("{");
        foreach (var parametersKeyValue in parameters) {
            stringDictionary.Append("'");
            stringDictionary.Append(EscapeJsString(parametersKeyValue.Key));
            stringDictionary.Append("'");
            stringDictionary.Append(":");
            stringDictionary.Append("'");
            stringDictionary.Append(EscapeJsString(parametersKeyValue.Value));
            stringDictionary.Append("'");
            // Keys are unique, so only the last entry lacks a trailing comma.
            if (parameters.Last().Key != parametersKeyValue.Key) {
                stringDictionary.Append(",");
            }
        }
        stringDictionary.Append("}");
        return stringDictionary.ToString();
    }

    private static string EscapeJsString(string value) {
        if (value == null) return value;
        // Backslashes are doubled first, so the backslashes added for quotes and line breaks are
        // not doubled again; for example O'Neil becomes O\'Neil.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public void TrackLevel(int levelCount) {
        // The count is placed as text inside the quoted event value.
        Application.ExternalEval("ga('send','event','LevelAchieved','<levelIndex>','" + levelCount + "')");
    }
}
#endregion
