/// <summary>
/// Request action kinds, with Undefined as the last value, 3.
/// </summary>
public enum FB_RequestActionType {
    Send,
    AskFor,
    Turn,
    Undefined
}
