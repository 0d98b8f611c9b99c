/*
 * Supplies this product's fixed build and runtime settings by implementing IApplicationStrategy
 * with getters that return constants. The class holds no state, so its members can be read in any
 * order and as often as needed. Only SetSystemLanguage reads anything from outside the class,
 * namely the device language that Unity reports. The list and array getters build a new collection
 * on every read. The language mapping only returns values that also appear in SupportedLanguages.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoAdditionSubstraction : IApplicationStrategy
{
    /// <summary>
    /// Empty constructor: there are no fields to set, so a new instance is ready for use at once.
    /// </summary>
    public WeldanoAdditionSubstraction()
    {
        
    }    
    /// <summary>
    /// Returns the same text as FolderName, "math-add-sub". The two are separate members, so
    /// editing one leaves the other unchanged.
    /// </summary>
    public string Topic { get { return "math-add-sub"; } }

    public string PurchaseKey { get { return "YOUR_GOOGLE_PLAY_LICENSE_KEY"; } }

    public string UnityCrashLogging { get { return "YOUR_UNITY_CRASH_REPORTING_ID"; } }

    public string FacebookAppId { get { return string.Empty; } }

    public string FacebookAppName { get { return string.Empty; } }

    public string AppsFlyerKey { get { return string.Empty; } }

    public string FlurryKey
    {
        get { return "YOUR_FLURRY_API_KEY"; }
    }
    public string UnityPerfomaceKey
    {
            get { return "YOUR_UNITY_PERFORMANCE_REPORTING_KEY"; }
    }
    

    /// <summary>
    /// Builds a fresh list on each read, so a caller that adds or removes entries changes only its
    /// own copy. It holds eight languages, with English first.
    /// </summary>
    public List<Localization.Language> SupportedLanguages
    {
        get
        {
            return new List<Braredex.Localization.Localization.Language>() {
        Braredex.Localization.Localization.Language.En,
        Braredex.Localization.Localization.Language.De,
        Braredex.Localization.Localization.Language.Fr,
        Braredex.Localization.Localization.Language.It,
        Braredex.Localization.Localization.Language.Es,
        Braredex.Localization.Localization.Language.Pt,
        Braredex.Localization.Localization.Language.Uk,
        Braredex.Localization.Localization.Language.Ru};
        }
    }

    /// <summary>
    /// Maps UnityEngine.Application.systemLanguage to one of the supported languages and returns
    /// it. It assigns no field, so every call reads the device language again.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // English is the fallback: any system language without a case below, such as English
        // itself, Polish or Unknown, leaves this value in place.
        Localization.Language language = Braredex.Localization.Localization.Language.En;

        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.French:
            {
                language = Braredex.Localization.Localization.Language.Fr;
                break;
            }
            // Dutch shares the German case, so a Dutch device gets De.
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
            // Five system languages resolve to Russian: a Latvian, Lithuanian, Slovenian or
            // Belarusian device gets Ru as well. Ukrainian has its own case below.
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

    public int LoadingScreensCount
    {
        get { return 2; }
    }

    /// <summary>
    /// Suffix returned as is. Each product sets its own value: "_as" here, while the other classes
    /// use "_ct", "_to", "_2" or an empty string.
    /// </summary>
    public string MethodPostfix { get { return "_as"; } }

    /// <summary>
    /// The game count is text rather than a number. This product returns an empty string, while the
    /// first-grade and kindergarten classes return values such as "500+".
    /// </summary>
    public string GamesCount { get { return string.Empty; } }

    public string ProductName
    {
        get { return "Weldano: Addition & Subtraction"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano.addsub"; }
    }

    /// <summary>
    /// Returns a new array on each read, holding four scene asset paths that start with Init. The
    /// two products that also use PaywallABC.unity append it after GUI.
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
    /// A single symbol here. The kindergarten class returns two symbols joined by a semicolon.
    /// </summary>
    public string Defines { get { return "ADDITION_SUBSTRACTION"; } }

    public string FolderName
    {
        get { return "math-add-sub"; }
    }

    public string GoogleAnalyticsKey
    {
        get { return "YOUR_GOOGLE_ANALYTICS_TRACKING_ID"; }
    }
}
