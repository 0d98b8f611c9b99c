/*
 * A statistics sink that takes one-off events and state-tagged timed events, each with a
 * dictionary of parameters.
 */
using System.Collections.Generic;

public interface IBaseStatisticsAgent
{
    void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams);
    void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams);
}
