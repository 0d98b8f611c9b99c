/// <summary>
/// Counts every level End event, whatever its outcome, and becomes eligible at 3, 6, 9… ends while
/// nothing is purchased. Process clears the flag, and the next multiple of three sets it again.
/// </summary>
public class Every3LevelsExitsNonPayed : Condition
{
	int levelcount;

	public Every3LevelsExitsNonPayed(int priority = 0) : base(priority)
	{
		func = LevelCountCheck;
	}

	public override void Process(System.Action alternativeAction = null)
	{
		base.Process(alternativeAction);

		CanProcess = false;
	}

	bool LevelCountCheck()
	{
		return (levelcount % 3) == 0 && levelcount != 0 && !GameModel.PaywallInfo.HasAnyPurchase;
	}

	public override void PostTimedEvent(TimedEvent timedEvent)
	{
		if (timedEvent.statEvent == StatisticTimedEvent.Level && timedEvent.state == StatisticTimedEventState.End)
		{
			levelcount++;

			if (LevelCountCheck())
			{
				if (!CanProcess)
					CanProcess = true;
			}
		}
	}
}
