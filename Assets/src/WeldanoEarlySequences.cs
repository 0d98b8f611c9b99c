/*
 * Supplies this product's fixed settings through IApplicationStrategy, using getters that return
 * constants and keep no state, so the members can be read in any order. SetSystemLanguage turns
 * Unity's reported device language into one of the eight supported languages, with English as the
 * fallback. The language list here puts French first rather than English, although the mapping
 * does not depend on list order.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoEarlySequences : IApplicationStrategy
{
    
    /// <summary>
    /// Empty constructor: the getters need no preparation.
    /// </summary>
    public WeldanoEarlySequences()
    {
    }

    public string GoogleAnalyticsKey { get { return "YOUR_GOOGLE_ANALYTICS_TRACKING_ID"; } }

    /// <summary>
    /// Returns "math-early-sequences", the same string that FolderName returns.
    /// </summary>
    public string Topic {  get { return "math-early-sequences"; } }
    public string PurchaseKey { get { return string.Empty; } }
    public string AppsFlyerKey { get { return string.Empty; } }
    public string UnityCrashLogging { get { return "YOUR_UNITY_CRASH_REPORTING_ID"; } }
    public string FacebookAppId { get { return string.Empty; } }
    public string FacebookAppName { get { return string.Empty; } }
    public string FlurryKey
    {
        get { return "YOUR_FLURRY_API_KEY"; }
    }
    public string UnityPerfomaceKey
    {
        get { return "YOUR_UNITY_PERFORMANCE_REPORTING_KEY"; }
    }

    /// <summary>
    /// A fresh list per read holding the same eight languages as the other non-first-grade classes,
    /// in a different order: Fr, De, En, Ru, Uk, It, Pt, Es.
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
        Braredex.Localization.Localization.Language.Es};
        }
    }

    /// <summary>
    /// Returns the language matched from Application.systemLanguage. Nothing is stored, so each
    /// call reads the device setting again.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // The default: any system language not matched below, e.g. English, Polish or Unknown,
        // returns En.
        Localization.Language language = Braredex.Localization.Localization.Language.En;

        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.French:
            {
                language = Braredex.Localization.Localization.Language.Fr;
                break;
            }
            // A Dutch device is given German, since both values share this case.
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
            // Latvian, Lithuanian, Russian, Slovenian and Belarusian all give Ru. Ukrainian has
            // its own case.
            case UnityEngine.SystemLanguage.Latvian:
            case UnityEngine.SystemLanguage.Lithuanian:
            case UnityEngine.SystemLanguage.Russian:
            case UnityEngine.SystemLanguage.Slovenian:
            case UnityEngine.SystemLanguage.Belarusian:
            {
                language = Braredex.Localization.Localization.Language.Ru;
                break;
            }
            case UnityEngine.SystemLanguage.Spanish:
            {
                language = Braredex.Localization.Localization.Language.Es;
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
    /// This product has an empty suffix, like the first-grade class. The others use "_as", "_ct",
    /// "_to" or "_2".
    /// </summary>
    public string MethodPostfix
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Empty text. Other products put a count string such as "1400+" here.
    /// </summary>
    public string GamesCount { get { return string.Empty; } }

    /// <summary>
    /// The same count of 2 that every other class returns.
    /// </summary>
    public int LoadingScreensCount
    {
        get { return 2; }
    }

    public string ProductName
    {
        get { return "Early Learning: Sequences"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano.sequence"; }
    }

    /// <summary>
    /// A new array of four scene paths on each read. It has no PaywallABC entry, unlike the
    /// first-grade and kindergarten classes.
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
                "Assets/Scenes/GUI.unity"
            };
        }
    }

    /// <summary>
    /// A single define symbol; the kindergarten class joins two with a semicolon.
    /// </summary>
    public string Defines { get { return "EARLY_SEQUENCES"; } }

    public string FolderName
    {
        get { return "math-early-sequences"; }
    }

}
