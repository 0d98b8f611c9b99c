/*
 * Supplies fixed configuration for one app build through the IApplicationStrategy contract:
 * service keys, store identity, orientation, the scene list and the build define. Its only logic
 * maps the device's system language onto one of the supported localization languages, with English
 * as the fallback. Every getter returns a constant or a newly built collection, so instances hold
 * no state and members can be read in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Braredex.Localization;

public class WeldanoTensOnes : IApplicationStrategy
{

    public string GoogleAnalyticsKey { get { return "UA-XXXXXXXX-X"; } }
    public string Topic { get { return "math-tens-ones"; } }
    public string AppsFlyerKey { get { return String.Empty; } }
    public string PurchaseKey { get { return String.Empty; } }
    public string UnityCrashLogging { get { return "YOUR_UNITY_CRASH_LOGGING_KEY"; } }
	public string FacebookAppId { get { return String.Empty; } }
	public string FacebookAppName { get { return String.Empty; } }
	public string FlurryKey { get { return "YOUR_FLURRY_KEY"; } }
	public string UnityPerfomaceKey { get { return "YOUR_UNITY_PERFORMANCE_KEY"; } }

    /// <summary>
    /// A new list is built on every read, so a caller that edits it changes only its own copy;
    /// SetSystemLanguage only returns values found in this list.
    /// </summary>
    public List<Braredex.Localization.Localization.Language> SupportedLanguages
    {
        get
        {
            return new List<Braredex.Localization.Localization.Language>
            {
                Braredex.Localization.Localization.Language.En,
                Braredex.Localization.Localization.Language.De,
                Braredex.Localization.Localization.Language.Fr,
                Braredex.Localization.Localization.Language.It,
                Braredex.Localization.Localization.Language.Es,
                Braredex.Localization.Localization.Language.Pt,
                Braredex.Localization.Localization.Language.Uk,
                Braredex.Localization.Localization.Language.Ru
            };
        }
    }

    /// <summary>
    /// Reads Application.systemLanguage once and returns the match without storing it; any language
    /// not listed below, such as Japanese, keeps the initial English value.
    /// </summary>
    public Braredex.Localization.Localization.Language SetSystemLanguage()
    {
        Braredex.Localization.Localization.Language lang = Braredex.Localization.Localization.Language.En;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French: lang = Braredex.Localization.Localization.Language.Fr; break;
            // German and Dutch share one case, so a Dutch device gets De.
            case SystemLanguage.German:
            case SystemLanguage.Dutch: lang = Braredex.Localization.Localization.Language.De; break;
            case SystemLanguage.Italian: lang = Braredex.Localization.Localization.Language.It; break;
            case SystemLanguage.Portuguese: lang = Braredex.Localization.Localization.Language.Pt; break;
            // These five system languages all share the Russian case, so a Latvian device, for
            // example, gets Ru.
            case SystemLanguage.Latvian:
            case SystemLanguage.Lithuanian:
            case SystemLanguage.Russian:
            case SystemLanguage.Slovenian:
            case SystemLanguage.Belarusian: lang = Braredex.Localization.Localization.Language.Ru; break;
            case SystemLanguage.Spanish: lang = Braredex.Localization.Localization.Language.Es; break;
            case SystemLanguage.Ukrainian: lang = Braredex.Localization.Localization.Language.Uk; break;
        }

        return lang;
    }

    public int LoadingScreensCount { get { return 2; } }

    public string MethodPostfix { get { return "_to"; } }
    public string GamesCount { get { return string.Empty; } }

    public string ProductName { get { return "Weldano: Tens Ones"; } }
    public Orietation Orientation { get { return Orietation.Landscape; } }
    public string BundleIdentifier { get { return "com.velnezo.weldano.tensones"; } }

    /// <summary>
    /// A new array is returned on each read, so a caller cannot change the list that other readers
    /// see.
    /// </summary>
    public string[] ScenesPath { get { return new[] { "Assets/Scenes/Init.unity", "Assets/Scenes/Map.unity", "Assets/Scenes/Level.unity", "Assets/Scenes/GUI.unity" }; } }

    public string Defines { get { return "TENS_ONES"; } }
    public string FolderName { get { return "math-tens-ones"; } }
}
