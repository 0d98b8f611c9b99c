/// <summary>
/// Builds the ON_DISPATCH args. A null type means the offline dispatch was used.
/// </summary>
public static class NotificationCenterHelper
{
	public static NotificationArgsDispatch GetDispatchParams(string dispatchType)
	{
		return new NotificationArgsDispatch(dispatchType ?? "offline", GameModel.LaunchType,
			GameModel.ContentVersion.Current, GameModel.ContentVersion.Prev, string.Empty);
	}
}
