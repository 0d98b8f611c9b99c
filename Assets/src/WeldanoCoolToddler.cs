/*
 * Supplies this product's fixed settings through IApplicationStrategy, using getters that return
 * constants and no shared state, so the members can be read in any order. SetSystemLanguage is the
 * only member that consults the device: it turns Unity's reported system language into one of the
 * eight entries of SupportedLanguages. The list and the scene array are rebuilt on every read, so
 * callers never share an instance.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoCoolToddler : IApplicationStrategy
{
    /// <summary>
    /// Empty constructor: the class has no fields, so nothing needs to be prepared before the
    /// getters are used.
    /// </summary>
    public WeldanoCoolToddler()
    {
    }

    public string GoogleAnalyticsKey { get { return string.Empty; }
    }

    /// <summary>
    /// Returns the same string as FolderName, "math-cool-toddler". The two must be edited
    /// separately to stay aligned.
    /// </summary>
    public string Topic {  get { return "math-cool-toddler"; } }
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
    /// A new list of eight languages on each read, with English first. A caller that modifies it
    /// affects only its own copy.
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
    /// Reads Application.systemLanguage on every call and returns the matching supported language.
    /// It stores nothing, so repeated calls can differ if the device setting changes.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // Starting value and fallback: a system language with no case below, e.g. English, Polish
        // or Unknown, returns En.
        Localization.Language language = Braredex.Localization.Localization.Language.En;

        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.French:
            {
                language = Braredex.Localization.Localization.Language.Fr;
                break;
            }
            // German and Dutch both map to De, so a Dutch device is shown German.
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
            // Latvian, Lithuanian, Russian, Slovenian and Belarusian all collapse to Ru. Ukrainian
            // is matched separately and gets Uk.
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
        // There is exactly one return point, so a matched case and the fallback both leave through
        // here.
        return language;
    }

    public int LoadingScreensCount
    {
        get { return 2; }
    }

    public string ProductName
    {
        get { return "Weldano: Cool Toddler"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano.cooltoddler"; }
    }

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
    /// A single define symbol. The kindergarten class shows the multi-symbol form, with symbols
    /// separated by semicolons.
    /// </summary>
    public string Defines { get { return "COOL_TODDLER"; } }

    /// <summary>
    /// This product's suffix is "_ct". CountingTen and ShapesColorsSizes share "_to", so the suffix
    /// is not unique across products.
    /// </summary>
    public string MethodPostfix
    {
        get { return "_ct"; }
    }

    /// <summary>
    /// The count is held as text: empty here, while other products return strings such as "1400+".
    /// </summary>
    public string GamesCount { get { return string.Empty; } }

    /// <summary>
    /// Matches Topic exactly.
    /// </summary>
    public string FolderName
    {
        get { return "math-cool-toddler"; }
    }
}
