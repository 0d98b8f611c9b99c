/// <summary>
/// Kind of a store purchase, read back from the type of a purchase response. The values line up
/// with PaywallProductType, so a "purchase" response counts as TrialSubscription.
/// </summary>
public enum PaymentType
{
	Unknown,
	TrialSubscription
}
