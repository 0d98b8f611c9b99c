/// <summary>
/// Instance lazily creates and caches a FacebookDummy, and IsDummy checks for that exact runtime
/// type.
/// </summary>
public class FacebookWrapper
{
	private static IFacebookPlatform instance;

	public static IFacebookPlatform Instance
	{
		get
		{
			return instance ?? (instance = new FacebookDummy());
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
