/// <summary>
/// Counts only level End events with state "success" or "complete" and ignores purchases. It
/// becomes eligible at 3, 6, 9… such levels, and Process clears the flag.
/// </summary>
public class LevelCountFinished : Condition
{
	int levelcount;
	public LevelCountFinished(int priority = 0) : base(priority)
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
		return (levelcount%3)==0 && levelcount!=0;
	}

	public override void PostTimedEvent(TimedEvent timedEvent)
	{
		if (timedEvent.statEvent == StatisticTimedEvent.Level && timedEvent.state == StatisticTimedEventState.End)
		{
			var state = (string)timedEvent.statParams[StatisticParam.State];
			if (state == "success" || state == "complete")
			{
				levelcount++;
			}
		}
	}
}
