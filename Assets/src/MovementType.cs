/// <summary>
/// Enum for drag object. Check parent for details
/// </summary>
public enum MovementType
{
    NoMovement,
    FloatingMovement,
    /// <summary>
    /// This is the axis-wide value; the two members after it are its one-way forms, and the
    /// horizontal members repeat that pattern.
    /// </summary>
    VerticalMovement,
    VerticalFromBottomToTopMovement,
    VerticalFromTopToBottomMovement,
    HorizontalMovement,
    HorizontalFromLeftToRightMovement,
    HorizontalFromRightToLeftMovement,
}
