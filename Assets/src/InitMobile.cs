#if !UNITY_WEBGL || UNITY_EDITOR
using UnityEngine;

public class InitMobile : IVideoCallback
{
    private const string VERSION_KEY = "Version";

    public void Init()
    {
        PlayerPrefs.SetString(VERSION_KEY, Application.version);
        PlayVideo();
    }

    private void PlayVideo()
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_INTRO_MOVIE_STARTED);
        CheckAppAndPlay();
    }

    private void CheckAppAndPlay()
    {
        NativeTools.PlayIntroVideo(Braredex.Localization.Localization.CurrentLanguage.ToString());
    }

    public void VideoCallback()
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_INTRO_MOVIE_ENDED);
        Holder.Storage.InitOfflineData(OnStorageReady);
    }

    private void OnStorageReady()
    {
        Holder.Network.SendFirstDispatch(FirstDispatchRecieved, true);
    }

    private void FirstDispatchRecieved(DispatchJsonObject onlineDispatchJsonObject)
    {
        if (onlineDispatchJsonObject != null)
        {
            LoadOfflineCource(onlineDispatchJsonObject);
        }
        else if (Holder.Storage.CheckJsonExists(PathUtils.OfflineDispatchFilename()))
        {
            Holder.ResourceLoader.LoadJson<DispatchJsonObject>(PathUtils.OfflineDispatchFilename(), LoadOfflineCource);
            NotificationCenter.Instance.PostNotification(NotificationName.ON_DISPATCH, NotificationCenterHelper.GetDispatchParams(null));
        }
        else
        {
            Debug.LogWarning("No internet and offline for choosen localization. Loading english");

            Braredex.Localization.Localization.CurrentLanguage = Braredex.Localization.Localization.Language.En;
            Holder.ResourceLoader.LoadJson<DispatchJsonObject>(PathUtils.OfflineDispatchFilename(), LoadOfflineCource);
        }

        GameModel.isInited = true;
    }

    private void LoadOfflineCource(DispatchJsonObject dispatchJsonObject)
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_REPORT_SETTING_RECIEVED,
            new NotificationArgsReportSettings("InitMobile", dispatchJsonObject.reportSettings));
        GameModel.ABTestManager.ApplyExternalABTests(dispatchJsonObject.abTest);
        GameModel.Player.AddMessages(dispatchJsonObject.messages);

        GameModel.Map.currentCourseLink = dispatchJsonObject.course.filename;
        Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(dispatchJsonObject.course.filename,
            OfflineCourseReceived, LoadBase.ResourceContext.Cource);
    }

    private void OfflineCourseReceived(CourseJsonObject courseJson)
    {
        var course = GameModel.Map.ParceCourse(courseJson);
        Holder.ResourceLoader.LoadJsonWithFiles<ChapterJsonObject>(course.chapters[0].filename,
            OfflineChapterReceived, LoadBase.ResourceContext.Chapter);
    }

    private void OfflineChapterReceived(ChapterJsonObject chapterJson)
    {
        var chapter = GameModel.Map.ParceChapter(chapterJson);
        GameModel.Player.LastLevelPlayedId = chapter.mainLevels[0].id;
        GameModel.Player.FirstLevelStarted = true;
        var standalone = Velnezo.StandAloneGames.MainLogic.StandaloneMainStorage.Instance.ApplicationManager;
        if (standalone.App != null) SceneLoader.Instance.LoadScene(standalone.App.NameOfMainMenuScene, standalone.GuiScene); else
        SceneLoader.Instance.LoadScene("Level", "GUI");
    }
}
#endif
