/*
 * Supplies this product's fixed settings through IApplicationStrategy, with stateless constant
 * getters that can be read in any order. SetSystemLanguage maps the device language from Unity to
 * a supported language and falls back to English. This class returns two define symbols joined by
 * a semicolon. It lists five scenes, ending with PaywallABC. The list and the array are newly
 * created on every read.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoKindergarten : IApplicationStrategy
{
    /// <summary>
    /// Empty constructor: the class has nothing to initialise.
    /// </summary>
    public WeldanoKindergarten()
    {
    }

    public string GoogleAnalyticsKey { get { return "YOUR_GOOGLE_ANALYTICS_TRACKING_ID"; }
    }

    /// <summary>
    /// The same string as FolderName, "math-kindergarten".
    /// </summary>
    public string Topic {  get { return "math-kindergarten"; } }
    public string AppsFlyerKey { get { return "YOUR_APPSFLYER_DEV_KEY"; } }
    public string PurchaseKey { get { return "YOUR_GOOGLE_PLAY_LICENSE_KEY"; } }
    public string UnityCrashLogging { get { return "YOUR_UNITY_CRASH_REPORTING_ID"; } }
    public string FacebookAppId { get { return "YOUR_FACEBOOK_APP_ID"; } }
    public string FacebookAppName { get { return "Weldano Kindergarten"; } }
        
    public string FlurryKey
    {
        get { return "YOUR_FLURRY_API_KEY"; }
    }

    public string UnityPerfomaceKey
    {
        get { return "YOUR_UNITY_PERFORMANCE_REPORTING_KEY"; }
    }

    /// <summary>
    /// Two, the same value as in every other class.
    /// </summary>
    public int LoadingScreensCount
    {
        get { return 2; }
    }

    /// <summary>
    /// Eight languages, French first. A new list per read means caller edits do not persist.
    /// </summary>
    public List<Localization.Language> SupportedLanguages
    {
        get
        {
            return new List<Braredex.Localization.Localization.Language>() {
        Braredex.Localization.Localization.Language.Fr,
        Braredex.Localization.Localization.Language.De,
        Braredex.Localization.Localization.Language.En,
        Braredex.Localization.Localization.Language.Ru,
        Braredex.Localization.Localization.Language.Uk,
        Braredex.Localization.Localization.Language.It,
        Braredex.Localization.Localization.Language.Pt,
        Braredex.Localization.Localization.Language.Es
            };
        }
    }

    /// <summary>
    /// Returns the language matched from Application.systemLanguage. No state is kept, so each call
    /// reads the device value again.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // Fallback value: any system language without a case below, e.g. English, Polish or
        // Unknown, returns En.
        Localization.Language language = Braredex.Localization.Localization.Language.En;

        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.French:
            {
                language = Braredex.Localization.Localization.Language.Fr;
                break;
            }
            // Dutch is grouped with German, so a Dutch device gets De.
            case UnityEngine.SystemLanguage.German:
            case UnityEngine.SystemLanguage.Dutch:
            {
                language = Braredex.Localization.Localization.Language.De;
                break;
            }
            case UnityEngine.SystemLanguage.Italian:
            {
                language = Braredex.Localization.Localization.Language.It;
                break;
            }
            case UnityEngine.SystemLanguage.Portuguese:
            {
                language = Braredex.Localization.Localization.Language.Pt;
                break;
            }
            case UnityEngine.SystemLanguage.Spanish:
            {
                language = Braredex.Localization.Localization.Language.Es;
                break;
            }
            // These five system languages give Ru. The same group appears in the other classes,
            // listed here in a different order.
            case UnityEngine.SystemLanguage.Latvian:
            case UnityEngine.SystemLanguage.Lithuanian:
            case UnityEngine.SystemLanguage.Russian:
            case UnityEngine.SystemLanguage.Belarusian:
            case UnityEngine.SystemLanguage.Slovenian:
            {
                language = Braredex.Localization.Localization.Language.Ru;
                break;
            }
            case UnityEngine.SystemLanguage.Ukrainian:
            {
                language = Braredex.Localization.Localization.Language.Uk;
                break;
            }
        }
        return language;
    }

    /// <summary>
    /// This product's suffix is "_2".
    /// </summary>
    public string MethodPostfix
    {
        get { return "_2"; }
    }

    /// <summary>
    /// The count is text, "500+", rather than a number.
    /// </summary>
    public string GamesCount { get { return "500+"; } }

    public string ProductName
    {
        get { return "Math for Kindergarten"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.math.kindergarten"; }
    }

    /// <summary>
    /// A fresh array of five scene paths, with PaywallABC appended after the four shared scenes.
    /// </summary>
    public string[] ScenesPath
    {
        get
        {
            return new[]
            {
                "Assets/Scenes/Init.unity",
                "Assets/Scenes/Map.unity",
                "Assets/Scenes/Level.unity",
                "Assets/Scenes/GUI.unity",
                "Assets/Scenes/PaywallABC.unity"
            };
        }
    }

    /// <summary>
    /// Two symbols separated by a semicolon. Every other class returns a single symbol.
    /// </summary>
    public string Defines
    {
        get { return "KINDERGARTEN;FACEBOOK_MODULE"; }
    }

    public string FolderName
    {
        get { return "math-kindergarten"; }
    }
}
