/// <summary>
/// States of a dragged object after a drop, or on its return to start.
/// </summary>
public enum DragObjectState
{
    Default,
    MissDrop,
    FailedDrop,
    SuccessDrop,
    ReturnToStart, 
}
