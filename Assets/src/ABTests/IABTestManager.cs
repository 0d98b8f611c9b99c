/*
 * Looks up A/B tests by type, applies external name-to-value pairs, and reports the tests as text
 * or as per-language rows.
 */
using System.Collections.Generic;

using Braredex.Localization;

namespace ABTests
{
	public interface IABTestManager
	{
		T GetABTest<T>() where T : class, IABTest;

		void ApplyExternalABTests(Dictionary<string, string> externalABTests);

		string GetABTestDescriptions();

        List<Dictionary<string, string>> GetFormattedABTests(Localization.Language locale);
	}
}
