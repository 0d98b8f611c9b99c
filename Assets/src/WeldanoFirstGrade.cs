/*
 * Supplies the settings for the broadest product in the set through IApplicationStrategy. Each
 * member is a constant getter with no state. It supports eleven languages, adding Chinese, Korean
 * and Japanese to the common eight, and SetSystemLanguage has matching cases for them. Its scene
 * list has a fifth entry, PaywallABC, after GUI. Its defines hold a single symbol. The list and
 * the array are rebuilt on each read.
 */
using System.Collections.Generic;
using Braredex.Localization;

public class WeldanoFirstGrade : IApplicationStrategy
{
    /// <summary>
    /// Empty constructor: no fields exist to initialise.
    /// </summary>
    public WeldanoFirstGrade()
    {
    }

    public string GoogleAnalyticsKey { get { return "YOUR_GOOGLE_ANALYTICS_TRACKING_ID"; }
    }

    /// <summary>
    /// The same string as FolderName, "weldano". Unlike the other classes, this value has no subject
    /// prefix.
    /// </summary>
    public string Topic {  get { return "weldano"; } }
    public string AppsFlyerKey { get { return "YOUR_APPSFLYER_DEV_KEY"; } }
    public string PurchaseKey { get { return "YOUR_GOOGLE_PLAY_LICENSE_KEY"; } }
    public string UnityCrashLogging { get { return "YOUR_UNITY_CRASH_REPORTING_ID"; } }
    public string FacebookAppId { get { return "YOUR_FACEBOOK_APP_ID"; } }
    /// <summary>
    /// Unlike the classes that return an empty string here, this one returns a display name.
    /// </summary>
    public string FacebookAppName { get { return "Weldano 1st Grade"; } }
        
    public string FlurryKey
    {
        get { return "YOUR_FLURRY_API_KEY"; }
    }

    public string UnityPerfomaceKey
    {
        get { return "YOUR_UNITY_PERFORMANCE_REPORTING_KEY"; }
    }

    /// <summary>
    /// Eleven languages, with French first. A new list is built per read, so a caller's changes
    /// stay local.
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
        Braredex.Localization.Localization.Language.Es,
        Braredex.Localization.Localization.Language.Zh,
        Braredex.Localization.Localization.Language.Ko,
        Braredex.Localization.Localization.Language.Ja
            };
        }
    }

    /// <summary>
    /// Matches Application.systemLanguage against the cases below and returns the result. It writes
    /// no field, so each call reads the device language again.
    /// </summary>
    public Localization.Language SetSystemLanguage()
    {
        // Fallback: any system language with no case, e.g. English, Polish or Unknown, returns En.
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
            // Five system languages map to Russian, e.g. a Belarusian device gets Ru. Ukrainian is
            // matched on its own.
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
            // All three Chinese variants Unity can report, including plain Chinese, collapse to
            // the single Zh entry. Simplified and Traditional are not told apart.
            case UnityEngine.SystemLanguage.Chinese:
            case UnityEngine.SystemLanguage.ChineseSimplified:
            case UnityEngine.SystemLanguage.ChineseTraditional:
                {
                    language = Braredex.Localization.Localization.Language.Zh;
                    break;
                }
            // Korean and Japanese have cases only in this class, which matches the two extra
            // entries in its language list.
            case UnityEngine.SystemLanguage.Korean:
                {
                    language = Braredex.Localization.Localization.Language.Ko;
                    break;
                }
            case UnityEngine.SystemLanguage.Japanese:
            {
                language = Braredex.Localization.Localization.Language.Ja;
                break;
            }
        }
        return language;
    }

    /// <summary>
    /// Two, the same value as in every other class.
    /// </summary>
    public int LoadingScreensCount
    {
        get { return 2; }
    }

    /// <summary>
    /// An empty suffix, shared with the early-sequences class.
    /// </summary>
    public string MethodPostfix
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// The count is held as the string "1400+", not a number, so it cannot be used in arithmetic
    /// without parsing.
    /// </summary>
    public string GamesCount { get { return "1400+"; } }

    public string ProductName
    {
        get { return "Math with Weldano"; }
    }

    public Orietation Orientation
    {
        get { return Orietation.Landscape; }
    }

    public string BundleIdentifier
    {
        get { return "com.velnezo.weldano"; }
    }

    /// <summary>
    /// A new array of five scene paths on each read. PaywallABC follows the four scenes that every
    /// product shares.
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
    /// A single symbol. The kindergarten class returns the same symbol combined with KINDERGARTEN.
    /// </summary>
    public string Defines
    {
        get { return "FACEBOOK_MODULE"; }
    }

    public string FolderName
    {
        get { return "weldano"; }
    }
}
