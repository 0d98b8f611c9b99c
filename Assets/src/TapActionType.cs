/// <summary>
/// Tap action state
/// </summary>
public enum TapActionType
{
    /// <summary>
    /// Freeze is 0, the default for an unset TapActionType.
    /// </summary>
    Freeze,
    Leave,
    Hide,
    MoveOut
}
