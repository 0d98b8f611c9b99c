/// <summary>
/// Kinds of player action, Tap or Drop, numbered 0 and 1.
/// </summary>
public enum CardFilterActionType
{
    Tap,
    Drop,
}
