/// <summary>
/// Internet state
/// </summary>
public enum NetworkState
{
	/// <summary>
	/// NoNetwork is 0, so an unset NetworkState field reads as no network.
	/// </summary>
	NoNetwork,
	WiFi,
	MobileInternet
}
