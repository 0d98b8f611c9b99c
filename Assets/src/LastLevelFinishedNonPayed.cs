/// <summary>
/// On each level End event not marked "failure", it checks whether the level is the last in its
/// chapter and whether GetNextChapter returned that same chapter or a next chapter that is not
/// purchased. If so it becomes eligible; otherwise it is reset. Eligibility also requires no
/// purchase at all, and Process clears the flag until a later qualifying level end.
/// </summary>
public class LastLevelFinishedNonPayed : Condition
{
	bool lastLevelFinished;

	public LastLevelFinishedNonPayed(int priority = 0) : base(priority)
	{
		func = CheckFinishedLastLevel;
	}

	bool CheckFinishedLastLevel()
	{
		return lastLevelFinished && !GameModel.PaywallInfo.HasAnyPurchase;
	}

	public override void Process(System.Action alternativeAction = null)
	{
		base.Process(alternativeAction);

		CanProcess = false;
	}

	public override void PostTimedEvent(TimedEvent timedEvent)
	{
		if (timedEvent.statEvent == StatisticTimedEvent.Level && timedEvent.state == StatisticTimedEventState.End)
		{
			var status = (string)timedEvent.statParams[StatisticParam.State];
			if (status == "failure") return;

			var levelId = (string)timedEvent.statParams[StatisticParam.LevelId];
			var chapter = GameModel.Map.course.GetChapterByLevelId(levelId);

			var nextChapter = GameModel.Map.course.GetNextChapter(chapter.id);
			var chapterIsLast = (nextChapter == chapter);
			var nextChapterNotPurchased = nextChapter != null && !GameModel.PaywallInfo.IsChapterPurchased(nextChapter.extensionTags);

			if (chapter.IsLastLevelInChapter(levelId) && (chapterIsLast || nextChapterNotPurchased))
			{
				lastLevelFinished = true;
				CanProcess = true;
			}
			else
			{
				lastLevelFinished = false;
				CanProcess = false;
			}
		}
	}
}
