/*
 * Keeps one static list of Condition instances shared by every ConditionalSystem, forwards every
 * statistics event to each of them, and reports which modal or paywall condition is eligible. A
 * condition is eligible when CanProcess is true. Among eligible ones the lowest priority number
 * wins, and OrderBy keeps list order on ties.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class ConditionalSystem : IBaseStatisticsAgent
{
	static readonly List<Condition> conditions;

	static ConditionalSystem()
	{
		conditions = new List<Condition>();

		conditions.Add(new ServerMessageC(1));
		conditions.Add(new IsLinkExistInPush(0));
		conditions.Add(new GameComplete(2));
		conditions.Add(new LanguageLoadingProblems(3));
		conditions.Add(new Every3LevelsExitsNonPayed(2));
		conditions.Add(new Every3LevelsExitsPayed(0));
		conditions.Add(new LastLevelFinishedNonPayed(1));
	}

	public bool GetModalsCondition(out Condition condition)
	{
		Type[] conditionsTypes =
		{
			typeof(LanguageLoadingProblems),
			typeof(GameComplete),
			typeof(IsLinkExistInPush),
			typeof(ServerMessageC),
		};

		// For example, with a push link (priority 0) and a finished game (priority 2) both
		// eligible, IsLinkExistInPush is returned.
		condition = GetCondition(conditionsTypes).FirstOrDefault();

		return condition != null;
	}

	public bool GetPaywallCondition(out Condition condition)
	{
		Type[] types =
		{
			typeof(Every3LevelsExitsNonPayed),
			typeof(LastLevelFinishedNonPayed),
			typeof(Every3LevelsExitsPayed),
		};
		
		// ToList takes a snapshot of the eligible set before all of them, the returned one
		// included, have CanProcess set to false.
		List<Condition> conditions = GetCondition(types).ToList();

		condition = conditions.FirstOrDefault();

		foreach (Condition c in conditions)
		{
			c.CanProcess = false;
		}

		return condition != null;
	}

	IOrderedEnumerable<Condition> GetCondition(params Type[] supported)
	{
		if (supported.Length == 0) throw new InvalidOperationException();
		// Matches exact runtime types only, and reads CanProcess at enumeration time.
		return conditions.Where(x => supported.Contains(x.GetType()) && x.CanProcess).OrderBy(x => x.priority);
	}

	#region IBaseStatisticsAgent Implementation

	public void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams)
	{
		foreach (var condition in conditions)
		{
			condition.PostInstantEvent(new InstantEvent(statEvent, statParams));
		}
	}

	public void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams)
	{
		foreach (var condition in conditions)
		{
			condition.PostTimedEvent(new TimedEvent(statEvent, state, statParams));
		}
	}

	#endregion
}
