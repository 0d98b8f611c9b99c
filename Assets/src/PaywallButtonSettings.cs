/*
 * A serializable pair of button type and placement id, set in the inspector or passed to Init.
 */
using System;

[Serializable]
public class PaywallButtonSettings
{
	public PaywallButtonType type;
	public string placementId;

	public PaywallButtonSettings(PaywallButtonType type, string placementId)
	{
		this.type = type;
		this.placementId = placementId;
	}
}
