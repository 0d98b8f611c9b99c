/*
 * Holds per-language A/B test values, loaded lazily from GameModel.SettingsWrapper and cached in
 * memory. UpdateABTestForLocale builds a fresh set for a language from generated values, saved
 * values and server values. It then replaces the cache entry and writes the set back when it
 * differs from what was saved. FormattedABTestsForLocale turns a language's values into name/value
 * dictionaries.
 */
namespace ABTests
{
	using System.Collections.Generic;
	using System.Linq;
	using Braredex.Localization;
	using UnityEngine;

	internal class ABTestStorage
	{
		private List<IABTest> activeABTests;
		
		private Dictionary<Localization.Language, Dictionary<string, string>> abTestsCache;
		
		public ABTestStorage (List<IABTest> activeABTests)
		{
			// A null list is treated as no tests.
			this.activeABTests = activeABTests != null ? activeABTests : new List<IABTest> ();
			this.abTestsCache = new Dictionary<Localization.Language, Dictionary<string, string>> ();
		}
		
		// Get ABTests for specific locale
		public Dictionary<string, string> ABTestsForLocale(Localization.Language language)
		{
			if (!abTestsCache.ContainsKey (language)) {
				// Loaded once per language; after that, this entry changes only when
				// UpdateABTestForLocale replaces it.
				abTestsCache [language] = GameModel.SettingsWrapper.ABTestForLanguage(language);
			}

			return abTestsCache [language];
		}

		public bool UpdateABTestForLocale (Localization.Language language, Dictionary<string, string> externalABTests)
		{
			Dictionary<string,string> addedABTests = new Dictionary<string, string> ();

			var currentTests = GameModel.SettingsWrapper.ABTestForLanguage(language);

			// Any saved value for this language means the player was assigned before, so generated
			// entries use defaults instead of fresh random values.
			bool isLocalSave = currentTests.Count > 0;

			// Values are merged in this order: generated values, then saved ones, then server
			// ones.
			addedABTests.MergeDerived (GenerateActiveABTests (isLocalSave));
			addedABTests.MergeDerived (currentTests);

			if (externalABTests != null)
			{
				addedABTests.MergeDerived (externalABTests);	
			}

			// Update cache for locale
			abTestsCache [language] = addedABTests;
			
			// Check if should update persisted storage
			bool shouldEmitNotification = !addedABTests.SequenceEqual (currentTests);
			// SequenceEqual compares pairs in enumeration order, so a reordering counts as a
			// change, just as a new or different value does.
			if (shouldEmitNotification) {
				GameModel.SettingsWrapper.SetABTestForLanguage (language,addedABTests);
			}

			return shouldEmitNotification;
		}

		public List<Dictionary<string, string>> FormattedABTestsForLocale(Localization.Language language)
		{
			var abTestsDict = ABTestsForLocale (language);
			List<Dictionary<string, string>> list = new List<Dictionary<string, string>> ();
			foreach (KeyValuePair< string, string> item in abTestsDict) {
				// Example: PaywallButtonsType set to Gray becomes one entry with name
				// PaywallButtonsType and value Gray.
				list.Add (new Dictionary< string, string> { { "name", item.Key } , { "value", item.Value } });			
			}

			return list;
		}
		
		private Dictionary<string, string> GenerateActiveABTests(bool useDefaultValues)
		{
			Dictionary<string, string> activeABTests = new Dictionary<string, string> ();
			foreach (IABTest abTest in this.activeABTests) {
				activeABTests[abTest.Name] = useDefaultValues ? abTest.DefaultValue : abTest.RandomValue;
			}

			return activeABTests;
       	}
	}
}
