/*
 * Owns the active A/B tests and keeps their current values in line with the stored values for the
 * current language. Construction builds the test list, the storage and a by-type lookup, then
 * loads values. Later reads reload only when the language has changed. Server values go through
 * ApplyExternalABTests, which merges and persists them and posts a change notification only when
 * the merged set differs.
 */
namespace ABTests
{
	using System.Collections.Generic;
	using System.Text;
	using Braredex.Localization;
	
	public class ABTestManager : IABTestManager
	{
		ABTestStorage storage;
		List<IABTest> abTests;
		/// <summary>
		/// Keyed by concrete class, so each test class appears once; a later duplicate in the list
		/// would replace the earlier one.
		/// </summary>
		Dictionary<System.Type, IABTest> abTestsByType;
		
		Localization.Language currentLanguage;

		public ABTestManager ()
		{
			abTests = ActiveABTests ();
			storage =  new ABTestStorage (abTests);
			abTestsByType = ABTestsByType (abTests);

			// Forced, because currentLanguage still holds its default and could equal the current
			// language before anything has been loaded.
			FetchTestsForLocale (Localization.CurrentLanguage, true);
		}

		public T GetABTest<T> () where T : class, IABTest
		{
			// Reloads values first if the language changed since the last fetch.
			FetchTestsForLocale (Localization.CurrentLanguage);
		    var key = typeof(T);
			if (abTestsByType.ContainsKey (key)) {
				return abTestsByType[key] as T;
			}
			
			// Null when T isn't one of the active test classes.
			return null;
		}

		public void ApplyExternalABTests (Dictionary<string, string> externalABTests)
		{
			bool updated = storage.UpdateABTestForLocale (Localization.CurrentLanguage, externalABTests);

			// Forces a reload only when storage reports a change, so CurrentValue picks up the
			// merged values.
			FetchTestsForLocale (Localization.CurrentLanguage, updated);

			if (updated) {
				var formattedABTestsDict = storage.FormattedABTestsForLocale (Localization.CurrentLanguage);
				NotificationCenter.Instance.PostNotification(null, NotificationName.ON_AB_TESTS_CHANGED, new NotificationArgsABTests(formattedABTestsDict));
			}
		}

		public List<Dictionary<string, string>> GetFormattedABTests (Localization.Language locale)
		{
			return storage.FormattedABTestsForLocale (locale);
		}
		
		public string GetABTestDescriptions ()
		{
			StringBuilder stringBuilder = new StringBuilder ();
			stringBuilder.AppendFormat ("Current Values"+"\n");
			foreach (IABTest item in abTests) {
				stringBuilder.AppendFormat ("\t{0} = {1}"+"\n", item.Name, item.CurrentValue);
			}
			
			stringBuilder.AppendFormat ("All Values"+"\n");
			foreach (IABTest item in abTests) {
				stringBuilder.AppendFormat ("\t{0}"+"\n", item.Name);
				foreach(var value in item.Values) {
					stringBuilder.AppendFormat ("\t\t{0}"+"\n", value);
				}
			}
			
			return stringBuilder.ToString ();
		}

		void FetchTestsForLocale(Localization.Language language, bool force = false)
		{
			if (currentLanguage == language && !force)
				return;
			
			currentLanguage = language;
			
			var stringValues = storage.ABTestsForLocale (currentLanguage);
			
			foreach (IABTest abTest in abTests) {
				// Tests missing from the stored set get their default, and the CurrentValue setter
				// also maps unknown stored values to the default.
				abTest.CurrentValue = stringValues.ContainsKey (abTest.Name) ? stringValues [abTest.Name] : abTest.DefaultValue;
			}
		}

		static Dictionary<System.Type, IABTest> ABTestsByType(List<IABTest> list)
		{
			Dictionary<System.Type, IABTest> dict = new Dictionary<System.Type, IABTest> ();
			foreach (IABTest ab in list) {
				dict [ab.GetType ()] = ab;
			}
			return dict;
		}
		
		static List<IABTest> ActiveABTests()
		{
			return new List<IABTest>() {
				new ABTest_PaywallButtonsType()
			};
		}

	}
}
