/// <summary>
/// Three drop behaviours, Disappear, StandStill and MoveIfYouWish, numbered from zero.
/// </summary>
public enum DropBehavior
{
    Disappear,
    StandStill,
    MoveIfYouWish,
}
