/*
 * Prepares a course for play by loading the course description at the map's current link. If the
 * map holds no course yet, it loads the full description; otherwise it loads only modification
 * info to decide whether a full reload is needed. It then loads the first chapter and sets the
 * player's last played level to that chapter's first main level. When the internet is usable and
 * no update has run, it launches the content updater and, once the updater reports ready, repeats
 * the whole load before raising ContentIsReady. updateDone skips the updater on that second pass
 * and is cleared again before the event fires.
 */
using Velnezo.StandAloneGames.MainLogic;
using System;

/// <summary>
/// This class controls the selection and loading of Chapters. 
/// </summary>
public class WOCContentController
{
    /// <summary>
    /// The current flag necessary to update the game
    /// </summary>
    public bool IsNeedUpdateContent { get; private set; }
    /// <summary>
    /// Starts with an empty handler so the delegate has a target even with no subscribers.
    /// </summary>
    public event Action ContentIsReady = () => { };

    private string courseLink;
    private bool updateDone;
    public Course course;

    public void PrepareContent()
    {
        LoadCourseJson();
    }

    public void LoadCourseJson()
    {
        courseLink = GameModel.Map.currentCourseLink;
		if (!updateDone)
        {
            // The updater is stopped before the first pass and left alone on the pass that follows
            // OnCourceIsReady.
            Holder.ContentUpdater.Stop();
        }

        if (GameModel.Map.course == null)
        {
            Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
        }
        else
        {
            Holder.ResourceLoader.LoadJson<CourseJsonModifiedInfo>(courseLink, VerifyCource);
        }
    }

    private void VerifyCource(CourseJsonModifiedInfo json)
    {
        if (GameModel.Map.course.IsNeedChangeCourse(json))
        {
            Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
        }
        else
        {
            Holder.ResourceLoader.LoadFiles(GameModel.Map.course.files, () => 
            {
                CreateCource(GameModel.Map.course);
            }, LoadBase.ResourceContext.Chapter);
        }
    }

    private void ParseCourse(CourseJsonObject jsonObject)
    {
        course = GameModel.Map.ParceCourse(jsonObject);
        CreateCource(course);
    }

    private void CreateCource(Course course)
    {
        this.course = course;
        Holder.ResourceLoader.LoadJsonWithFiles<ChapterJsonObject>(course.chapters[0].filename, OfflineChapterReceived, LoadBase.ResourceContext.Chapter);
    }

    private void OfflineChapterReceived(ChapterJsonObject chapterJson)
    {
        var chapter = GameModel.Map.ParceChapter(chapterJson);
        GameModel.Player.LastLevelPlayedId = chapter.mainLevels[0].id;

        if (GlobalNetworkState.CanUseInternet && !updateDone)
        {
            Holder.ContentUpdater.CourceIsReady += OnCourceIsReady;
            Holder.ContentUpdater.Launch();
            return;
        }
        updateDone = false;
        ContentIsReady.InvokeSelf();
    }

    ~WOCContentController()
    {
        Holder.ContentUpdater.CourceIsReady -= OnCourceIsReady;
    }

    private void OnCourceIsReady()
    {
        Holder.ContentUpdater.CourceIsReady -= OnCourceIsReady;
        updateDone = true;
        LoadCourseJson();
    }
}
