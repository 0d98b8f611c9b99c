/// <summary>
/// The swipe axis; NoSwipe is last with value 2, so it is not the default 0.
/// </summary>
public enum SwipeDimension
{
	Horizontal,
	Vertical,
    NoSwipe
}
