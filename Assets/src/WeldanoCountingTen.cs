/*
 * Supplies this product's constant settings through IApplicationStrategy. Every member is a getter
 * with a fixed value and no state behind it, so the call order does not matter. SetSystemLanguage
 * maps the device language reported by Unity onto the eight entries returned by
 * SupportedLanguages, and falls back to English. The scene array and the language list are newly
 * allocated on each read.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoCountingTen : IApplicationStrategy
{

    /// <summary>
    /// Empty constructor: there is no state to set up.
    /// </summary>
    public WeldanoCountingTen()
    {
        
    }

    public string GoogleAnalyticsKey { get { return string.Empty; } }

    /// <summary>
    /// The same value as FolderName, "math-counting-10". The two are independent literals.
    /// </summary>
    public string Topic {  get { return "math-counting-10"; } }
    public string AppsFlyerKey { get { return string.Empty; } }
    public string PurchaseKey { get { return string.Empty; } }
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
    /// Eight languages, with English first. A new list is built per read, so changes by one caller
    /// do not reach another.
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
    /// Looks up Application.systemLanguage in the switch below and returns the matched language. No
    /// field is written, so each call evaluates the device setting afresh.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // Fallback for every system language without a case, e.g. English, Polish or Unknown, all
        // of which return En.
        Localization.Language language = Braredex.Localization.Localization.Language.En;

        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.French:
            {
                language = Braredex.Localization.Localization.Language.Fr;
                break;
            }
            // Dutch falls into the German case: a Dutch device gets De.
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
            // Five system languages share this case, so a Slovenian or Latvian device, for
            // example, gets Ru, the same as a Russian one.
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
    /// "_to" is also the suffix of ShapesColorsSizes, so the value does not single out this
    /// product.
    /// </summary>
    public string MethodPostfix
    {
        get { return "_to"; }
    }

    /// <summary>
    /// The count is text. This product returns an empty string, while others return strings such as
    /// "500+".
    /// </summary>
    public string GamesCount { get { return string.Empty; } }

    /// <summary>
    /// The display name, which is separate from Topic and FolderName.
    /// </summary>
    public string ProductName
    {
        get { return "Counting Numbers to 10"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano.countingto10"; }
    }

    /// <summary>
    /// Returns a fresh array of four scene paths on each read, with Init first and GUI last.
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
    /// A single define symbol; other classes join several symbols with a semicolon.
    /// </summary>
    public string Defines { get { return "COUNTING_TO_10"; } }

    public string FolderName
    {
        get { return "math-counting-10"; }
    }
}
