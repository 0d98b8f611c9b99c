/// <summary>
/// A separate enum from DropBehavior, with Locked, Dissapear and KeepMoving.
/// </summary>
public enum DropBehaviour
{
    Locked,
    Dissapear,
    KeepMoving
}
