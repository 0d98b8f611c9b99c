/*
 * Builds one ChapterView child per chapter of GameModel.Map.course and lays the chapters left to
 * right along x, each starting where the one before it ends. Init stores the given course and
 * triggers the build, but the build reads the global map's course rather than the stored one.
 * Lookups then find chapter and level views by id.
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.AppServer;
using UnityEngine;

public class CourseView : MonoBehaviour
{
    public Course currentCourse;
    public List<ChapterView> chapterViews;

    public void Init(Course course)
    {
        currentCourse = course;

        FillCourse();
    }

    void FillCourse()
    {
        BuildTemplateChapters();
    }

    public void BuildTemplateChapters()
    {
        // Running sum of chapter widths: with widths 5 and 3, chapters start at x 0 and 5, and a
        // third would start at 8.
        int prevChapterEnd = 0;
        chapterViews = new List<ChapterView>();

        int chapterCount = 0;
        int courseLevelCount = 0;

        foreach (var chapter in GameModel.Map.course.chapters)
        {
            // Incremented before use, so ChapterView.Init receives a 1-based index and the first
            // chapter gets 1.
            chapterCount++;
            courseLevelCount += chapter.width;

            var chapterGameObject = new GameObject("chapter_" + chapter.id);
            var cv = chapterGameObject.AddComponent<ChapterView>();
            
            chapterGameObject.transform.parent = transform;
            chapterGameObject.transform.position = new Vector3(prevChapterEnd, 0, 0);

            cv.Init(chapter, prevChapterEnd, chapterCount);
            chapterViews.Add(cv);
            prevChapterEnd = prevChapterEnd + chapter.width;
        }

        chapterViews = chapterViews.Where(s => s != null).ToList();
    }

    /// <summary>
    /// Adds the chapter's x-range from prevChapterEnd to prevChapterEnd + width as a paywall
    /// segment. Without valid paywall info, every chapter except the one whose paywallId is
    /// "chapter1" is walled; with valid info, the chapter stays open if it is purchased or if any
    /// purchase exists.
    /// </summary>
    void BuildPaywall(Chapter chapter, PaywallSegments segments, int prevChapterEnd)
    {
        if (!GameModel.PaywallInfo.IsValid)
        {
            if (chapter.paywallId != "chapter1")
            {
                var leftLimit = prevChapterEnd + chapter.width;
                segments.AddSegment(prevChapterEnd, leftLimit);
            }

            return;
        }

        if (GameModel.PaywallInfo.IsChapterPurchased(chapter.extensionTags))
            return;
        
        if(GameModel.PaywallInfo.HasAnyPurchase)
            return;

        var rightLimit = prevChapterEnd + chapter.width;
        segments.AddSegment(prevChapterEnd, rightLimit);
    }

    public LevelView GetLevelView(string levelId)
    {
        var chapter = GameModel.Map.course.GetChapterByLevelId(levelId);
        if (chapter == null)
        {
            return null;
        }
        
        // Returns null when the level's chapter has no view or when that chapter's views do not
        // contain the level.
        var chapterView = chapterViews.Find(c=>c.currentChapter.id == chapter.id);
        return chapterView != null ? chapterView.levelViews.Find(l => l.currentLevel.id == levelId) : null;
    }
    
    public ChapterView GetChapterView(string chapterId)
    {
        return chapterViews.Find(c=>c.currentChapter.id == chapterId);
    }
}
