/// <summary>
/// Whether a permission was granted or declined, numbered 0 and 1.
/// </summary>
public enum FB_PermissionStatus {
	Granted,
	Declined
}
