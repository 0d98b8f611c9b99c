/*
 * The paywall button colour variant; Gray is 0 and the default.
 */
namespace ABTests
{
	public enum PaywallButtonsType
	{
		Gray,
		Yellow
	}
}
