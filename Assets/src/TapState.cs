/// <summary>
/// State of tap
/// </summary>
public enum TapState
{
    /// <summary>
    /// TapState has the same three names and values as ZoneState, yet it is a distinct type.
    /// </summary>
    Default,
    Success,
    Fail
}
