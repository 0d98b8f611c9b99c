/// <summary>
/// The swipe direction; Up is 0 and the default value.
/// </summary>
public enum SwipeDirection
{
    Up,
    Down,
    Right,
    Left
}
