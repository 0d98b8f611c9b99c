/*
 * All fields are readonly and set only by the constructor, so listeners read a fixed answer.
 */
using System;

/// <summary>
/// A store answer to a purchase or restore request.
/// </summary>
public class NotificationArgsGooglePurchase : EventArgs
{
	public readonly PaywallProductType type;
	public readonly bool isValid;
	public readonly GooglePurchaseTemplate product;
	public readonly int errorCode;
	public readonly string errorMessage;

	/// <summary>
	/// Callers with no error text may omit errorMessage, which is then an empty string.
	/// </summary>
	public NotificationArgsGooglePurchase(PaywallProductType type, bool isValid, GooglePurchaseTemplate product, int errorCode, string errorMessage = "")
	{
		this.type = type;
		this.isValid = isValid;
		this.product = product;
		this.errorCode = errorCode;
		this.errorMessage = errorMessage;
	}
}
