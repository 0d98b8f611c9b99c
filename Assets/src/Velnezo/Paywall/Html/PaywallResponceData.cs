/*
 * Holds one web-view message as scheme, host and raw parameter text; paywalls branch on Scheme and
 * Host.
 */
namespace Velnezo.Paywall.Html
{
	public class PaywallResponceData
	{
		public string Scheme;
		public string Host;
		public string Parameters;

		public PaywallResponceData(string scheme, string host, string parameters)
		{
			this.Scheme = scheme;
			this.Host = host;
			this.Parameters = parameters;
		}
	}
}
