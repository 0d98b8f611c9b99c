/// <summary>
/// Message about error of buying product
/// </summary>
public enum PurchaseMessage
{
    /// <summary>
    /// Error is 0, so an unset PurchaseMessage reads as Error.
    /// </summary>
    Error,
    ItemAlredyOwn,
}
