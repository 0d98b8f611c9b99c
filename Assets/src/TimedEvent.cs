/*
 * Wraps a timed statistics event with its state and parameters; the level conditions act on Level
 * events whose state is End.
 */
using System.Collections.Generic;

public class TimedEvent
{
	public StatisticTimedEventState state;
	public StatisticTimedEvent statEvent;
	public Dictionary<StatisticParam, object> statParams;

	public TimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams)
	{
		this.statEvent = statEvent;
		this.state = state;
		this.statParams = statParams;
	}
}
