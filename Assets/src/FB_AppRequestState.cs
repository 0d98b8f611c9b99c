/// <summary>
/// State of an app request, either Pending or Deleted.
/// </summary>
public enum FB_AppRequestState {
    Pending,
    Deleted
}
