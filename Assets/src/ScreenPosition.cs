/// <summary>
/// Position on screen
/// </summary>
public enum ScreenPosition
{
    /// <summary>
    /// There are three members per row, so value / 3 gives the row and value % 3 the column; for
    /// example, LowerRight = 8 gives row 2, column 2.
    /// </summary>
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}
