/// <summary>
/// A payment state with lower-case names, so ToString returns lower-case text.
/// </summary>
public enum PaywallPaymentStatus
{
    active,
    failure,
    success
}
