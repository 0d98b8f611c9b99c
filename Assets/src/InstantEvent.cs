/*
 * Wraps an instant statistics event; ConditionalSystem builds one per condition, but all of them
 * share the same parameter dictionary.
 */
using System.Collections.Generic;

public class InstantEvent
{
	public StatisticInstantEvent statEvent;
	public Dictionary<StatisticParam, object> statParams;

	public InstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams)
	{
		this.statEvent = statEvent;
		this.statParams = statParams;
	}
}
