using System;

/// <summary>
/// Where a paywall was opened from and which paywall it is.
/// </summary>
public class NotificationArgsPaywall : EventArgs
{
	public readonly PaywallSourceType source;
	public readonly PaywallTypes type;

	public NotificationArgsPaywall(PaywallSourceType source, PaywallTypes type)
	{
		this.source = source;
		this.type = type;
	}
}
