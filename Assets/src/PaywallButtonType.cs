/// <summary>
/// The kind of paywall button: monthly or yearly subscription, or Error.
/// </summary>
public enum PaywallButtonType
{
    SubMonth,
    SubYear,
    Error
}
