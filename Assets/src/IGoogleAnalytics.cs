/// <summary>
/// An analytics tracker that starts tracking and reports purchases and level counts.
/// </summary>
public interface IGoogleAnalytics
{
    void StartTracking();
    /// <summary>
    /// Track google purchase.
    /// </summary>
    void TrackPurchase(GooglePurchaseTemplate product);
    void TrackLevel(int levelCount);
}
