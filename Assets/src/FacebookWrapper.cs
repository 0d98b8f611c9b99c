/// <summary>
/// Instance lazily creates and caches a FacebookPlatform, and IsDummy checks for a FacebookDummy
/// runtime type.
/// </summary>
public class FacebookWrapper
{
	private static IFacebookPlatform instance;

	public static IFacebookPlatform Instance
	{
		get
		{
			return instance ?? (instance = new FacebookPlatform());
		}
	}

	public static bool IsDummy
	{
		get
		{
			return Instance.GetType() == typeof(FacebookDummy);
		}
	}
}
