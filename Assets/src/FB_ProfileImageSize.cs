/// <summary>
/// Profile image sizes, with lowercase member names numbered from zero.
/// </summary>
public enum FB_ProfileImageSize {
	large,
	normal,
	small,
	square
}
