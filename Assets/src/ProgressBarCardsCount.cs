/*
 * Fills a map progress bar with the number of levels where the player has earned at least one
 * star, out of the course total. The count is recalculated on each ON_MAP_START notification,
 * whose observer is registered in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class ProgressBarCardsCount : MonoBehaviour
{
    [SerializeField] private Image filler;
    [SerializeField] private Text comletedLevelsCount;
    [SerializeField] private Text totalLevelsCount;

    public void Start()
    {
        NotificationCenter.Instance.AddObserver(this, CalculateCardsCount, NotificationName.ON_MAP_START);
    }
    
    private void CalculateCardsCount(Notification obj)
    {
        var chapters = GameModel.Map.course.chapters;
        // The total comes from each chapter's levelsCount, while the completed count walks
        // mainLevels and extraLevels. A total of zero hides the bar and also keeps the division
        // below from dividing by zero.
        int totalCount = chapters.Sum(chapter => chapter.levelsCount);
        if (totalCount <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        int currentCount = 0;
        foreach (var chapter in chapters)
        {
            // Counting stops at the first chapter with a null level list, so later chapters add
            // nothing to currentCount.
            if (chapter.mainLevels == null || chapter.extraLevels == null)
            {
                break;
            }
            var levels = new List<LevelHeader>();
            levels.AddRange(chapter.mainLevels);
            levels.AddRange(chapter.extraLevels);
            // A level counts as completed when its stored progress has a star count other than
            // zero.
            currentCount += levels.Select(level => GameModel.Player.GetProgress(level.id)).Count(progress => progress.stars != 0);
        }
        comletedLevelsCount.text = currentCount.ToString();
        totalLevelsCount.text = totalCount.ToString();
        // Example: 3 completed out of 12 gives a fill of 0.25. The float cast keeps the result
        // from truncating to 0.
        filler.fillAmount = currentCount / (float)totalCount;
    }
}
