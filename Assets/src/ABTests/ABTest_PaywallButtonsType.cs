/*
 * Paywall button colour test whose allowed values are Gray and Yellow, with Default as the
 * fallback.
 */
namespace ABTests
{

	public class ABTest_PaywallButtonsType : ABTest
	{
	    public ABTest_PaywallButtonsType() : base("PaywallButtonsType", "Default", new string[] {"Gray", "Yellow"}) {}

	    /// <summary>
	    /// Always Default, so fresh assignment never picks Gray or Yellow, and the setter keeps
	    /// Default.
	    /// </summary>
	    public override string RandomValue {
	        get {
	            return "Default";
	        }
	    }

		public PaywallButtonsType GetPaywallButtonsType()
        {
            switch (CurrentValue) {
            case "Gray":   return PaywallButtonsType.Gray;
            case "Yellow":   return PaywallButtonsType.Yellow;
	        // Default and any other value map to Yellow.
	        default:       return PaywallButtonsType.Yellow;
	        }
        }
	    
	}
}
