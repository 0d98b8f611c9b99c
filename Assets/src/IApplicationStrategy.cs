/*
 * Per-app configuration that a strategy supplies: service keys and ids, supported languages, the
 * bundle identifier and counts.
 */
using System.Collections.Generic;
using Braredex.Localization;

public interface IApplicationStrategy
{
    string Topic { get; }
    string PurchaseKey { get; }
    string FlurryKey { get; }
    string UnityCrashLogging { get; }
    string FacebookAppId { get; }
    string FacebookAppName { get; }
    string AppsFlyerKey { get;  }
    List<Braredex.Localization.Localization.Language> SupportedLanguages { get; }
    /// <summary>
    /// The only method here; it returns the chosen Language, while the other members are read-only
    /// properties.
    /// </summary>
    Braredex.Localization.Localization.Language SetSystemLanguage();
    string MethodPostfix { get; }
    string GamesCount { get; }
    int LoadingScreensCount { get; }
    string BundleIdentifier { get; }
    string GoogleAnalyticsKey { get; }
}
