/*
 * Holds a paywall product's type and id with the payment status, all readonly and set only once by
 * the constructor.
 */
using System;

/// <summary>
/// A payment request or result.
/// </summary>
public class NotificationArgsPayment : EventArgs
{
	public readonly PaywallProductType productType;
	public readonly string productId;
	public readonly PaywallPaymentStatus state;

	public NotificationArgsPayment(PaywallProductType productType, string productId, PaywallPaymentStatus state)
	{
		this.productType = productType;
		this.productId = productId;
		this.state = state;
	}
}
