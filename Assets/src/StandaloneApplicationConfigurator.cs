/*
 * Six fixed game configurations, each implementing IApplicationStrategy through read-only
 * properties, so any one of them can stand wherever that interface is expected. Every class
 * answers the same questions: display and bundle names, the build scene list, scripting symbols,
 * output folder, screen orientation, languages, and per-service ids and keys. No class keeps
 * state; the list and array properties build a new collection on every read, so callers may change
 * what they get back. SetSystemLanguage is the only member with logic: it maps
 * UnityEngine.Application.systemLanguage onto the localization Language enum, with English as the
 * fallback.
 */
using System.Collections.Generic;
using Braredex.Localization;

/// <summary>
/// Bike game settings; most values match the other portrait games, and what differs per game is
/// Topic, UnityCrashLogging, ProductName, BundleIdentifier, the main-menu scene, the second define
/// and FolderName.
/// </summary>
public class StandAloneBike : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get
		{
			return "UNITY_CRASH_LOGGING_PROJECT_ID_BIKE";
		}
	}

	/// <summary>
	/// Topic is an "sa:" prefix plus a hyphenated game name; World of Cats alone uses a "ks:"
	/// prefix.
	/// </summary>
	public string Topic
	{
		get
		{
			return "sa:bike";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	/// <summary>
	/// A fresh list is built on every read, so a caller that adds or removes entries changes only
	/// its own copy. It holds eleven languages in a fixed order starting Fr, De, En, and the same
	/// list appears in the four other portrait games.
	/// </summary>
	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.Fr);
			list.Add(Braredex.Localization.Localization.Language.De);
			list.Add(Braredex.Localization.Localization.Language.En);
			list.Add(Braredex.Localization.Localization.Language.Ru);
			list.Add(Braredex.Localization.Localization.Language.Uk);
			list.Add(Braredex.Localization.Localization.Language.It);
			list.Add(Braredex.Localization.Localization.Language.Pt);
			list.Add(Braredex.Localization.Localization.Language.Es);
			list.Add(Braredex.Localization.Localization.Language.Zh);
			list.Add(Braredex.Localization.Localization.Language.Ko);
			list.Add(Braredex.Localization.Localization.Language.Ja);
			return list;
		}
	}

	/// <summary>
	/// Returns the language matching the device setting; despite the name it assigns nothing and
	/// has no side effects, so any caller that needs the value must keep the result.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		// En is the default: a system language with no case below, for example Polish or Unknown,
		// falls through the switch unchanged and returns En.
		Braredex.Localization.Localization.Language result = Braredex.Localization.Localization.Language.En;
		switch (UnityEngine.Application.systemLanguage)
		{
		case UnityEngine.SystemLanguage.French:
			result = Braredex.Localization.Localization.Language.Fr;
			break;
		// Dutch shares the German case, so a Dutch device gets De.
		case UnityEngine.SystemLanguage.German:
		case UnityEngine.SystemLanguage.Dutch:
			result = Braredex.Localization.Localization.Language.De;
			break;
		case UnityEngine.SystemLanguage.Italian:
			result = Braredex.Localization.Localization.Language.It;
			break;
		case UnityEngine.SystemLanguage.Portuguese:
			result = Braredex.Localization.Localization.Language.Pt;
			break;
		// Five system languages collapse onto Ru, so a Latvian, Lithuanian, Slovenian or
		// Belarusian device is given Russian.
		case UnityEngine.SystemLanguage.Belarusian:
		case UnityEngine.SystemLanguage.Latvian:
		case UnityEngine.SystemLanguage.Russian:
		case UnityEngine.SystemLanguage.Slovenian:
		case UnityEngine.SystemLanguage.Lithuanian:
			result = Braredex.Localization.Localization.Language.Ru;
			break;
		case UnityEngine.SystemLanguage.Spanish:
			result = Braredex.Localization.Localization.Language.Es;
			break;
		case UnityEngine.SystemLanguage.Ukrainian:
			result = Braredex.Localization.Localization.Language.Uk;
			break;
		// All three Chinese variants, Traditional included, map to the single Zh entry.
		case UnityEngine.SystemLanguage.Chinese:
		case UnityEngine.SystemLanguage.ChineseSimplified:
		case UnityEngine.SystemLanguage.ChineseTraditional:
			result = Braredex.Localization.Localization.Language.Zh;
			break;
		}
		return result;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// GamesCount is a display string rather than a number, which is how it carries the "+" suffix;
	/// every strategy here returns "1400+".
	/// </summary>
	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	/// <summary>
	/// Every strategy in this file reports zero loading screens.
	/// </summary>
	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			return "Bike";
		}
	}

	/// <summary>
	/// Uses the Orietation enum as it is named; every game here is Portrait except World of Cats.
	/// </summary>
	public Orietation Orientation
	{
		get
		{
			return Orietation.Portrait;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.bike";
		}
	}

	/// <summary>
	/// A new array is returned on each read. Init.unity comes first in every strategy; in the four
	/// games that share StandaloneGUI and StandaloneLevel, only the second entry, the game's own
	/// main menu, differs.
	/// </summary>
	public string[] ScenesPath
	{
		get
		{
			return new string[]
			{
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/MainMenuBike.unity",
				"Assets/StandaloneGames/Scenes/StandaloneGUI.unity",
				"Assets/StandaloneGames/Scenes/StandaloneLevel.unity" 
			};
		}
	}

	/// <summary>
	/// Two scripting symbols joined by a semicolon: STANDALONE_GAME, shared by all six strategies,
	/// and a per-game symbol, so code guarded by #if BIKE is compiled only when this set of defines
	/// is applied.
	/// </summary>
	public string Defines
	{
		get
		{
			return "STANDALONE_GAME;BIKE";
		}
	}

	/// <summary>
	/// FolderName is lower-case with no spaces, while ProductName keeps capitals and spaces.
	/// </summary>
	public string FolderName
	{
		get
		{
			return "bike";
		}
	}
}

/// <summary>
/// Bubble shooter settings; apart from its Topic, crash-logging id, names, bundle id, main-menu
/// scene, BUBBLE_SHOOTER define and folder, every value matches StandAloneBike.
/// </summary>
public class StandAloneBubblesShooter : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string Topic
	{
		get
		{
			return "sa:bubble-shooter";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get
		{
			return "UNITY_CRASH_LOGGING_PROJECT_ID_BUBBLE_SHOOTER";
		}
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			// Same eleven-language list as StandAloneBike, rebuilt on every read.
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.Fr);
			list.Add(Braredex.Localization.Localization.Language.De);
			list.Add(Braredex.Localization.Localization.Language.En);
			list.Add(Braredex.Localization.Localization.Language.Ru);
			list.Add(Braredex.Localization.Localization.Language.Uk);
			list.Add(Braredex.Localization.Localization.Language.It);
			list.Add(Braredex.Localization.Localization.Language.Pt);
			list.Add(Braredex.Localization.Localization.Language.Es);
			list.Add(Braredex.Localization.Localization.Language.Zh);
			list.Add(Braredex.Localization.Localization.Language.Ko);
			list.Add(Braredex.Localization.Localization.Language.Ja);
			return list;
		}
	}

	/// <summary>
	/// Same mapping as StandAloneBike: En by default, Dutch to De, five system languages to Ru, and
	/// the Chinese variants to Zh.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		Braredex.Localization.Localization.Language result = Braredex.Localization.Localization.Language.En;
		switch (UnityEngine.Application.systemLanguage)
		{
		case UnityEngine.SystemLanguage.French:
			result = Braredex.Localization.Localization.Language.Fr;
			break;
		case UnityEngine.SystemLanguage.German:
		case UnityEngine.SystemLanguage.Dutch:
			result = Braredex.Localization.Localization.Language.De;
			break;
		case UnityEngine.SystemLanguage.Italian:
			result = Braredex.Localization.Localization.Language.It;
			break;
		case UnityEngine.SystemLanguage.Portuguese:
			result = Braredex.Localization.Localization.Language.Pt;
			break;
		case UnityEngine.SystemLanguage.Belarusian:
		case UnityEngine.SystemLanguage.Latvian:
		case UnityEngine.SystemLanguage.Russian:
		case UnityEngine.SystemLanguage.Slovenian:
		case UnityEngine.SystemLanguage.Lithuanian:
			result = Braredex.Localization.Localization.Language.Ru;
			break;
		case UnityEngine.SystemLanguage.Spanish:
			result = Braredex.Localization.Localization.Language.Es;
			break;
		case UnityEngine.SystemLanguage.Ukrainian:
			result = Braredex.Localization.Localization.Language.Uk;
			break;
		case UnityEngine.SystemLanguage.Chinese:
		case UnityEngine.SystemLanguage.ChineseSimplified:
		case UnityEngine.SystemLanguage.ChineseTraditional:
			result = Braredex.Localization.Localization.Language.Zh;
			break;
		}
		return result;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			// The product name keeps its space, while FolderName drops it to "bubbleshooter".
			return "Bubble shooter";
		}
	}

	public Orietation Orientation
	{
		get
		{
			return Orietation.Portrait;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.bubblehooter";
		}
	}

	public string[] ScenesPath
	{
		get
		{
			// Only the second scene, this game's main menu, differs from the Bike list.
			return new string[]
			{
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/MainMenuBubbleShooter.unity",
				"Assets/StandaloneGames/Scenes/StandaloneGUI.unity",
				"Assets/StandaloneGames/Scenes/StandaloneLevel.unity" 
			};
		}
	}

	public string Defines
	{
		get
		{
			// BUBBLE_SHOOTER is the per-game symbol for this build, next to the shared
			// STANDALONE_GAME.
			return "STANDALONE_GAME;BUBBLE_SHOOTER";
		}
	}

	public string FolderName
	{
		get
		{
			return "bubbleshooter";
		}
	}

}

/// <summary>
/// MathRace settings, laid out like the other portrait games with its own Topic, crash-logging id,
/// names, main-menu scene and MATH_RACE define.
/// </summary>
public class StandAloneMathRace : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string Topic
	{
		get
		{
			return "sa:race";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get
		{
			return "UNITY_CRASH_LOGGING_PROJECT_ID_MATH_RACE";
		}
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			// Same eleven-language list as the other portrait games, rebuilt on every read.
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.Fr);
			list.Add(Braredex.Localization.Localization.Language.De);
			list.Add(Braredex.Localization.Localization.Language.En);
			list.Add(Braredex.Localization.Localization.Language.Ru);
			list.Add(Braredex.Localization.Localization.Language.Uk);
			list.Add(Braredex.Localization.Localization.Language.It);
			list.Add(Braredex.Localization.Localization.Language.Pt);
			list.Add(Braredex.Localization.Localization.Language.Es);
			list.Add(Braredex.Localization.Localization.Language.Zh);
			list.Add(Braredex.Localization.Localization.Language.Ko);
			list.Add(Braredex.Localization.Localization.Language.Ja);
			return list;
		}
	}

	/// <summary>
	/// Same mapping as StandAloneBike, including the Chinese case.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		Braredex.Localization.Localization.Language language = Braredex.Localization.Localization.Language.En;
		switch (UnityEngine.Application.systemLanguage)
		{
			case UnityEngine.SystemLanguage.French:
				language = Braredex.Localization.Localization.Language.Fr;
				break;
			case UnityEngine.SystemLanguage.German:
			case UnityEngine.SystemLanguage.Dutch:
				language = Braredex.Localization.Localization.Language.De;
				break;
			case UnityEngine.SystemLanguage.Italian:
				language = Braredex.Localization.Localization.Language.It;
				break;
			case UnityEngine.SystemLanguage.Portuguese:
				language = Braredex.Localization.Localization.Language.Pt;
				break;
			case UnityEngine.SystemLanguage.Belarusian:
			case UnityEngine.SystemLanguage.Latvian:
			case UnityEngine.SystemLanguage.Russian:
			case UnityEngine.SystemLanguage.Slovenian:
			case UnityEngine.SystemLanguage.Lithuanian:
				language = Braredex.Localization.Localization.Language.Ru;
				break;
			case UnityEngine.SystemLanguage.Spanish:
				language = Braredex.Localization.Localization.Language.Es;
				break;
			case UnityEngine.SystemLanguage.Ukrainian:
				language = Braredex.Localization.Localization.Language.Uk;
				break;
			case UnityEngine.SystemLanguage.Chinese:
			case UnityEngine.SystemLanguage.ChineseSimplified:
			case UnityEngine.SystemLanguage.ChineseTraditional:
				language = Braredex.Localization.Localization.Language.Zh;
				break;
		}
		return language;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			// The product name is one word, "MathRace", while the Topic uses "sa:race".
			return "MathRace";
		}
	}

	public Orietation Orientation
	{
		get
		{
			return Orietation.Portrait;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.mathrace";
		}
	}

	public string[] ScenesPath
	{
		get
		{
			// Init first, then MainMenuMathRace, then the shared GUI and level scenes.
			return new string[]
			{
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/MainMenuMathRace.unity",
				"Assets/StandaloneGames/Scenes/StandaloneGUI.unity",
				"Assets/StandaloneGames/Scenes/StandaloneLevel.unity" 
			};
		}
	}

	public string Defines
	{
		get
		{
			// MATH_RACE is the per-game symbol for this build.
			return "STANDALONE_GAME;MATH_RACE";
		}
	}

	public string FolderName
	{
		get
		{
			return "mathrace";
		}
	}

}

/// <summary>
/// Space shapes settings; together with StandAloneToyStore it is one of only two strategies here
/// whose GoogleAnalyticsKey returns a non-empty value.
/// </summary>
public class StandAloneSpaceShapes : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return "GOOGLE_ANALYTICS_TRACKING_ID_SPACE_SHAPES";
		}
	}

	public string Topic
	{
		get
		{
			return "sa:space-shapes";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get
		{
			return "UNITY_CRASH_LOGGING_PROJECT_ID_SPACE_SHAPES";
		}
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			// Same eleven-language list as the other portrait games, rebuilt on every read.
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.Fr);
			list.Add(Braredex.Localization.Localization.Language.De);
			list.Add(Braredex.Localization.Localization.Language.En);
			list.Add(Braredex.Localization.Localization.Language.Ru);
			list.Add(Braredex.Localization.Localization.Language.Uk);
			list.Add(Braredex.Localization.Localization.Language.It);
			list.Add(Braredex.Localization.Localization.Language.Pt);
			list.Add(Braredex.Localization.Localization.Language.Es);
			list.Add(Braredex.Localization.Localization.Language.Zh);
			list.Add(Braredex.Localization.Localization.Language.Ko);
			list.Add(Braredex.Localization.Localization.Language.Ja);
			return list;
		}
	}

	/// <summary>
	/// Same mapping as StandAloneBike, including the Chinese case.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		Braredex.Localization.Localization.Language result = Braredex.Localization.Localization.Language.En;
		switch (UnityEngine.Application.systemLanguage)
		{
		case UnityEngine.SystemLanguage.French:
			result = Braredex.Localization.Localization.Language.Fr;
			break;
		case UnityEngine.SystemLanguage.German:
		case UnityEngine.SystemLanguage.Dutch:
			result = Braredex.Localization.Localization.Language.De;
			break;
		case UnityEngine.SystemLanguage.Italian:
			result = Braredex.Localization.Localization.Language.It;
			break;
		case UnityEngine.SystemLanguage.Portuguese:
			result = Braredex.Localization.Localization.Language.Pt;
			break;
		case UnityEngine.SystemLanguage.Belarusian:
		case UnityEngine.SystemLanguage.Latvian:
		case UnityEngine.SystemLanguage.Russian:
		case UnityEngine.SystemLanguage.Slovenian:
		case UnityEngine.SystemLanguage.Lithuanian:
			result = Braredex.Localization.Localization.Language.Ru;
			break;
		case UnityEngine.SystemLanguage.Spanish:
			result = Braredex.Localization.Localization.Language.Es;
			break;
		case UnityEngine.SystemLanguage.Ukrainian:
			result = Braredex.Localization.Localization.Language.Uk;
			break;
		case UnityEngine.SystemLanguage.Chinese:
		case UnityEngine.SystemLanguage.ChineseSimplified:
		case UnityEngine.SystemLanguage.ChineseTraditional:
			result = Braredex.Localization.Localization.Language.Zh;
			break;
		}
		return result;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			// The product name keeps its space, while FolderName becomes "spaceshapes".
			return "Space shapes";
		}
	}

	public Orietation Orientation
	{
		get
		{
			return Orietation.Portrait;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.spaceshapes";
		}
	}

	public string[] ScenesPath
	{
		get
		{
			// Only the second scene, MainMenuSpaceShapes, is specific to this game.
			return new string[]
			{
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/MainMenuSpaceShapes.unity",
				"Assets/StandaloneGames/Scenes/StandaloneGUI.unity",
				"Assets/StandaloneGames/Scenes/StandaloneLevel.unity" 
			};
		}
	}

	public string Defines
	{
		get
		{
			// SPACE_SHAPES is the per-game symbol for this build.
			return "STANDALONE_GAME;SPACE_SHAPES";
		}
	}

	public string FolderName
	{
		get
		{
			return "spaceshapes";
		}
	}

}

/// <summary>
/// Toy store settings; like StandAloneSpaceShapes it returns a non-empty GoogleAnalyticsKey, and
/// all its other values follow the portrait-game pattern.
/// </summary>
public class StandAloneToyStore : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return "GOOGLE_ANALYTICS_TRACKING_ID_TOY_STORE";
		}
	}

	public string Topic
	{
		get
		{
			return "sa:toy-store";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get
		{
			return "UNITY_CRASH_LOGGING_PROJECT_ID_TOY_STORE";
		}
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			// Same eleven-language list as the other portrait games, rebuilt on every read.
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.Fr);
			list.Add(Braredex.Localization.Localization.Language.De);
			list.Add(Braredex.Localization.Localization.Language.En);
			list.Add(Braredex.Localization.Localization.Language.Ru);
			list.Add(Braredex.Localization.Localization.Language.Uk);
			list.Add(Braredex.Localization.Localization.Language.It);
			list.Add(Braredex.Localization.Localization.Language.Pt);
			list.Add(Braredex.Localization.Localization.Language.Es);
			list.Add(Braredex.Localization.Localization.Language.Zh);
			list.Add(Braredex.Localization.Localization.Language.Ko);
			list.Add(Braredex.Localization.Localization.Language.Ja);
			return list;
		}
	}

	/// <summary>
	/// Same mapping as StandAloneBike, including the Chinese case.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		Braredex.Localization.Localization.Language result = Braredex.Localization.Localization.Language.En;
		switch (UnityEngine.Application.systemLanguage)
		{
		case UnityEngine.SystemLanguage.French:
			result = Braredex.Localization.Localization.Language.Fr;
			break;
		case UnityEngine.SystemLanguage.German:
		case UnityEngine.SystemLanguage.Dutch:
			result = Braredex.Localization.Localization.Language.De;
			break;
		case UnityEngine.SystemLanguage.Italian:
			result = Braredex.Localization.Localization.Language.It;
			break;
		case UnityEngine.SystemLanguage.Portuguese:
			result = Braredex.Localization.Localization.Language.Pt;
			break;
		case UnityEngine.SystemLanguage.Belarusian:
		case UnityEngine.SystemLanguage.Latvian:
		case UnityEngine.SystemLanguage.Russian:
		case UnityEngine.SystemLanguage.Slovenian:
		case UnityEngine.SystemLanguage.Lithuanian:
			result = Braredex.Localization.Localization.Language.Ru;
			break;
		case UnityEngine.SystemLanguage.Spanish:
			result = Braredex.Localization.Localization.Language.Es;
			break;
		case UnityEngine.SystemLanguage.Ukrainian:
			result = Braredex.Localization.Localization.Language.Uk;
			break;
		case UnityEngine.SystemLanguage.Chinese:
		case UnityEngine.SystemLanguage.ChineseSimplified:
		case UnityEngine.SystemLanguage.ChineseTraditional:
			result = Braredex.Localization.Localization.Language.Zh;
			break;
		}
		return result;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			// The product name keeps its space, while FolderName becomes "toystore".
			return "Toy store";
		}
	}

	public Orietation Orientation
	{
		get
		{
			return Orietation.Portrait;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.toystore";
		}
	}

	public string[] ScenesPath
	{
		get
		{
			// Only the second scene, MainMenuToyStore, is specific to this game.
			return new string[]
			{
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/MainMenuToyStore.unity",
				"Assets/StandaloneGames/Scenes/StandaloneGUI.unity",
				"Assets/StandaloneGames/Scenes/StandaloneLevel.unity" 
			};
		}
	}

	public string Defines
	{
		get
		{
			// TOY_STORE is the per-game symbol for this build.
			return "STANDALONE_GAME;TOY_STORE";
		}
	}

	public string FolderName
	{
		get
		{
			return "toystore";
		}
	}

}

/// <summary>
/// World of Cats differs most from the other strategies: English only, landscape orientation, its
/// own map, GUI and chapter scenes, and a Topic with the "ks:" prefix instead of "sa:".
/// </summary>
public class StandAloneWorldOfCats : IApplicationStrategy
{
	public string GoogleAnalyticsKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string Topic
	{
		get
		{
			return "ks:world-of-cats";
		}
	}

	public string AppsFlyerKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string PurchaseKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityCrashLogging
	{
		get;
		private set;
	}

	public string FacebookAppId
	{
		get
		{
			return string.Empty;
		}
	}

	public string FacebookAppName
	{
		get
		{
			return string.Empty;
		}
	}

	public string FlurryKey
	{
		get
		{
			return string.Empty;
		}
	}

	public string UnityPerfomaceKey { get { return string.Empty; } }

	public List<Braredex.Localization.Localization.Language> SupportedLanguages
	{
		get
		{
			// Only English is listed, so this list always has exactly one entry.
			List<Braredex.Localization.Localization.Language> list = new List<Braredex.Localization.Localization.Language>();
			list.Add(Braredex.Localization.Localization.Language.En);
			return list;
		}
	}

	/// <summary>
	/// Ignores the device language and always returns En, which matches the single entry in
	/// SupportedLanguages.
	/// </summary>
	public Braredex.Localization.Localization.Language SetSystemLanguage()
	{
		Braredex.Localization.Localization.Language result = Braredex.Localization.Localization.Language.En;
		return result;
	}

	public string MethodPostfix
	{
		get
		{
			return string.Empty;
		}
	}

	public string GamesCount
	{
		get
		{
			return "1400+";
		}
	}

	public int LoadingScreensCount
	{
		get
		{
			return 0;
		}
	}

	public string ProductName
	{
		get
		{
			return "WorldOfCats";
		}
	}

	public Orietation Orientation
	{
		get
		{
			// The only strategy in this file that is not Portrait.
			return Orietation.Landscape;
		}
	}

	public string BundleIdentifier
	{
		get
		{
			return "com.velnezo.worldofcats";
		}
	}

	public string[] ScenesPath
	{
		get
		{
			// Five scenes: Init.unity first as everywhere else, then this game's map, the shared
			// Assets/Scenes/Level.unity instead of StandaloneLevel, then the World of Cats GUI and
			// Chapter1; StandaloneGUI.unity is not in this list.
			return new string[]
			{ 
				"Assets/Scenes/Init.unity",
				"Assets/StandaloneGames/Scenes/WorldOfCatsMap.unity",
				"Assets/Scenes/Level.unity",				
				"Assets/StandaloneGames/Scenes/WorldOfCats/WOCGUI.unity",
				"Assets/StandaloneGames/Scenes/WorldOfCats/Chapter1.unity" 
			};
		}
	}

	public string Defines
	{
		get
		{
			// WORLD_OF_CATS is the per-game symbol for this build.
			return "STANDALONE_GAME;WORLD_OF_CATS";
		}
	}

	public string FolderName
	{
		get
		{
			// This folder name keeps hyphens, unlike the other strategies' single-word names.
			return "world-of-cats";
		}
	}
}
