/// <summary>
/// State of drag zone
/// </summary>
public enum ZoneState
{
    /// <summary>
    /// Default is 0; ZoneState mirrors TapState but cannot be assigned to it without a cast.
    /// </summary>
    Default,
    Success,
    Fail
}
