/*
 * Loads a JSON table of strings once, in the static constructor, and serves lookups for the
 * current language. The table is keyed first by the language enum name and then by string id. The
 * current language is read lazily from PlayerPrefs and falls back to En when nothing is stored.
 * Every assignment to CurrentLanguage saves it, reloads the shared fonts through
 * LocalizedText.LoadFont and raises LanguageChanged. Next and previous cycling walks the
 * supported-language list from app settings and wraps at both ends.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System;

namespace Braredex.Localization
{
    /// <summary>
    /// Работа с локализациями.
    /// Данные о локализациях хранятся в файле /Assets/Resources/Localization/strings.
    /// В нём хранится JSON объект, соответствующий структуре Dictionary<string, Dictionary<string, string>>
    /// Это первый ключ - название языка на английском (из списка локализаций, как в LocalizationSet).
    /// Для нужного языка вызывается определённый словарь Dictionary<string, string>, где первый ключ - символьный идентификатор строки, а её значение - значение под этим ключом
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// The numeric values are what gets saved in PlayerPrefs under "CurrentLanguage", so
        /// renumbering would remap saved choices. NotSet (0) also serves as the "nothing stored"
        /// default, and the names, through ToString, are the outer JSON keys.
        /// </summary>
        public enum Language
        {
            NotSet = 0,
            En = 1,
            Ru = 2,
            Uk = 3,
            De = 4,
            Fr = 5,
            It = 6,
            Es = 7,
            Pt = 8,
            Zh = 9,
            Ja = 10,
            Ko = 11
        }

        /// <summary>
        /// Starts with a no-op handler, so raising the event with no subscribers does nothing.
        /// </summary>
        public static event Action<Language> LanguageChanged = (Language a) => { };
        /// <summary>
        /// Holds the value currentLanguage had just before the last assignment through
        /// CurrentLanguage.
        /// </summary>
        static Language previousLanguage = Language.NotSet;
        /// <summary>
        /// NotSet here means "not yet read from PlayerPrefs"; the CurrentLanguage getter fills it
        /// on first read.
        /// </summary>
        static Language currentLanguage  = Language.NotSet;

        /// <summary>
        /// Outer key is a language name such as "En", inner key is a string id. It stays null if
        /// loading or parsing throws, because the exception is only logged.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> strings;

        static List<Language> avaliableLanguages;

        static Localization()
        {
            // A missing asset makes the "as" cast yield null, so obj.text throws and ends up in
            // the log rather than aborting type initialisation.
            try
            {
                TextAsset obj = Resources.Load("Localization/strings") as TextAsset;
                strings = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(obj.text); 
            }
            catch(Exception e)
            {
                Debug.LogError(e.ToString());
            }

            // Outside the try, so a failure reading the settings is not caught here.
            avaliableLanguages = GameModel.SettingsWrapper.App.SupportedLanguages.ToList();
        }

        /// <summary>
        /// Возвращает название текущей локализации.
        /// </summary>
        public static string CurrentLocalization
        {
            // For example, Language.Ru gives "ru".
            get { return CurrentLanguage.ToString().ToLower(); }
        }

        /// <summary>
        /// Возврещает предыдущую локализацию
        /// </summary>
        public static Language PreviousLanguage
        {
            get { return previousLanguage; }
        }

        /// <summary>
        /// Возвразщает строку текущей локализации по переданному ключу
        /// </summary>
        /// <param name="key">Ключ, для которого требуется получить значение</param>
        public static string GetString(string key)
        {
            // Both failure paths return the key itself and log an error, so a missing translation
            // shows the raw id, e.g. "OK" when the De table lacks "OK".
            Dictionary<string, string> localization;
            if (strings.ContainsKey(CurrentLanguage.ToString()))
            {
                localization = strings[CurrentLanguage.ToString()];
            }
            else
            {
                Debug.LogErrorStatistics(string.Format("Language {0} not found, seted to english.Key : {1}", CurrentLanguage, key));
                return key;
            }

            if (localization.ContainsKey(key))
            { 
                return localization[key]; 
            }

            Debug.LogErrorStatistics("Localization " + CurrentLanguage + " dont containt " + key);
            return key;
        }

        public static Language CurrentLanguage
        {
            get
            {
                // The PlayerPrefs read happens only while the field is NotSet; after the first
                // read or an assignment, the cached field is returned.
                if (currentLanguage == Language.NotSet)
                {
                    currentLanguage = (Language)PlayerPrefs.GetInt("CurrentLanguage", (int)Language.NotSet);

                    // Covers both "no key saved" and a saved 0.
                    if (currentLanguage == Language.NotSet)
                        currentLanguage = Language.En;
                }
                return currentLanguage;
            }
            set
            {
                // The order matters: previous is captured before the overwrite, fonts are reloaded
                // before subscribers run, and subscribers see the new value. Assigning the same
                // language still runs every step and sets previous equal to current.
                previousLanguage = currentLanguage;
                PlayerPrefs.SetInt("CurrentLanguage", (int)value);
                currentLanguage = value;
                LocalizedText.LoadFont();
                if (LanguageChanged != null)
                {
                    LanguageChanged(currentLanguage);
                }
            }
        }

        public static void SetSystemLanguage()
        {
            // The language chosen by the settings object goes through the setter, so it is saved
            // and announced like any other change.
            CurrentLanguage = GameModel.SettingsWrapper.App.SetSystemLanguage();
        }

        public static void SetNextLanguage()
        {
            // Returns with no change when the list is empty or holds only the current language.
            if (!AnyElseLanguages())
            {
                return;
            }

            // The field is already loaded here, because AnyElseLanguages read the property. A
            // language missing from the list gives -1 and therefore moves to index 0.
            int currentLanguageIndex = avaliableLanguages.IndexOf(currentLanguage);
            // Wraps around: with [En, Ru, De] and De current, index 2 >= 2 selects En.
            if (currentLanguageIndex >= avaliableLanguages.Count - 1)
            {
                CurrentLanguage = avaliableLanguages[0];
            }
            else
            {
                CurrentLanguage = avaliableLanguages[currentLanguageIndex + 1];
            }
        }

        public static void SetPreviousLanguage()
        {
            if (!AnyElseLanguages())
            {
                return;
            }

            int currentLanguageIndex = avaliableLanguages.IndexOf(currentLanguage);
            // Index 0, or -1 for a language not in the list, wraps to the last entry: with [En,
            // Ru, De] and En current, De is chosen.
            if (currentLanguageIndex <= 0)
            {
                CurrentLanguage = avaliableLanguages[avaliableLanguages.Count - 1];
            }
            else
            {
                CurrentLanguage = avaliableLanguages[currentLanguageIndex - 1];
            }
        }

        /// <summary>
        /// Reading CurrentLanguage here also initialises currentLanguage from PlayerPrefs, which
        /// the IndexOf calls in the cycling methods rely on.
        /// </summary>
        private static bool AnyElseLanguages()
        {
            return avaliableLanguages.Any(l => l != CurrentLanguage);
        }
    }
}
