/// <summary>
/// The timer display mode; Hidden is 0 and so is the default.
/// </summary>
public enum TimerType
{
	Hidden,
	Visible
}
