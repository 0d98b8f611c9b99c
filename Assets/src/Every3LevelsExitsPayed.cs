/*
 * Paywall condition for buyers: eligible when the level End count is a positive multiple of three,
 * a purchase exists, and the stored UTC day of year differs from today's.
 */
using System;
using UnityEngine;

public class Every3LevelsExitsPayed : Condition
{
	int levelcount;

	private int LastShow
	{
		get { return PlayerPrefs.GetInt("PayedPaywallShowDay", 0);}
		set { PlayerPrefs.SetInt("PayedPaywallShowDay", value); }
	}

	public Every3LevelsExitsPayed(int priority = 0) : base(priority)
	{
		func = LevelCountCheck;
	}

	bool LevelCountCheck()
	{
		return (levelcount % 3) == 0 && levelcount != 0 && GameModel.PaywallInfo.HasAnyPurchase 
			&& LastShow != DateTime.UtcNow.DayOfYear;
	}

	public override void Process(System.Action alternativeAction = null)
	{
		base.Process(alternativeAction);

		CanProcess = false;

		// Recording today's day of year prevents a second show on the same day.
		LastShow = DateTime.UtcNow.DayOfYear;
	}

	public override void PostTimedEvent(TimedEvent timedEvent)
	{
		if (timedEvent.statEvent == StatisticTimedEvent.Level && timedEvent.state == StatisticTimedEventState.End)
		{
			levelcount++;
		}
	}
}
