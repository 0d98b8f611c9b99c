/*
 * One A/B test: it has a name, a fixed set of values, a default, a random pick and a settable
 * current value.
 */
namespace ABTests
{
	public interface IABTest
	{
		string Name { get; }

		string DefaultValue { get; }

		string RandomValue { get; }

		string CurrentValue { get; set; }

		string[] Values { get; }
	}
}
