/*
 * Supplies this product's constant settings through IApplicationStrategy. Every getter returns a
 * fixed value and the class keeps no state, so reads can happen in any order. SetSystemLanguage
 * turns the device language reported by Unity into one of eight supported languages, with English
 * as the fallback. The language list and the four-entry scene array are newly built on every read,
 * so callers never share them.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoShapesColorsSizes : IApplicationStrategy
{
    /// <summary>
    /// Empty constructor: there is no state to set.
    /// </summary>
    public WeldanoShapesColorsSizes()
    {
        
    }
    public string GoogleAnalyticsKey { get { return string.Empty; }
    }

    /// <summary>
    /// The same string as FolderName, "shapes-colors-sizes". Unlike most topics here, it has no
    /// "math-" prefix.
    /// </summary>
    public string Topic {  get { return "shapes-colors-sizes"; } }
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
    /// A new list of eight languages per read, with English first, so caller changes stay local.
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
    /// Reads Application.systemLanguage and returns the matched language. No field is written, so
    /// each call reflects the current device setting.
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
            // A Latvian, Lithuanian, Russian, Slovenian or Belarusian device gets Ru. Ukrainian is
            // matched separately.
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
    /// "_to" is the same suffix that CountingTen returns, so the two products share it.
    /// </summary>
    public string MethodPostfix
    {
        get { return "_to"; }
    }

    /// <summary>
    /// An empty count string. Other products return text such as "500+".
    /// </summary>
    public string GamesCount { get { return string.Empty; }
    }
    public string ProductName
    {
        get { return "Shapes Colors Sizes"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano.shapescolorssizes"; }
    }

    /// <summary>
    /// A fresh array of four scene paths on each read, in the same order as the other four-scene
    /// products.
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
    /// A single define symbol. Other classes may join several with semicolons.
    /// </summary>
    public string Defines { get { return "SHAPES_COLORS_SIZES"; } }

    public string FolderName
    {
        get { return "shapes-colors-sizes"; }
    }

}
