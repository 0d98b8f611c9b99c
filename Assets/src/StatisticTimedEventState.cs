/// <summary>
/// Statistic event states
/// </summary>
public enum StatisticTimedEventState
{
	/// <summary>
	/// Prepare is 0, so an unset state reads as Prepare.
	/// </summary>
	Prepare,
	Start,
	Pause,
	Progress,
	End
}
