/// <summary>
/// Drag states: default, focused, succeeded or failed, numbered from zero.
/// </summary>
public enum DragState
{
    Default,
    Focus,
    Success,
    Fail,
}
