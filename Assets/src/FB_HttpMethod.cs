/// <summary>
/// HTTP verbs GET, POST and DELETE, numbered from zero.
/// </summary>
public enum FB_HttpMethod {
	GET,
	POST,
	DELETE
}
