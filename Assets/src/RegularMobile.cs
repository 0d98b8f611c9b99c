#if !UNITY_WEBGL || UNITY_EDITOR
using System;
using Newtonsoft.Json;
using UnityEngine;

public class RegularMobile : IVideoCallback
{
    public static bool problemsWithCourceLoading = false;
    private const string REFFERAL_CODE_FROM_INVITE_KEY = "refCodeFromInvite";

    public void Init()
    {
        if (GameModel.LaunchType == LaunchType.Update)
        {
            PlayVideo();
        }
        else
        {
            TryLoadPaywallInfo();
        }
    }

    public void VideoCallback()
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_INTRO_MOVIE_ENDED);
        TryLoadPaywallInfo();
        Holder.Storage.TryLoadHtmlPaywall();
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

    public void VideoCallbackImpl()
    {
        if (!GameModel.isInited)
        {
            Holder.Network.SendFirstDispatch(FirstDispatchRecieved, false);
        }
        else if (Holder.Storage.CheckJsonExists(PathUtils.OfflineDispatchFilename()))
        {
            Holder.ResourceLoader.LoadJson<DispatchJsonObject>(PathUtils.OfflineDispatchFilename(), OnDispatchRecieved);
            NotificationCenter.Instance.PostNotification(NotificationName.ON_DISPATCH, NotificationCenterHelper.GetDispatchParams(null));
        }
        else if (!GlobalNetworkState.CanUseInternet)
        {
            FailedToLoadInNewLanguage();
        }
        else
        {
            Holder.Network.SendFirstDispatch(FirstDispatchRecieved, false);
        }
    }

    private void TryLoadPaywallInfo()
    {
        GameModel.PaywallInfo.Reset();
        if (Holder.Storage.CheckJsonExists(PathUtils.PaywallFileName()) && !GameModel.PaywallInfo.isParced)
            Holder.ResourceLoader.LoadJson(PathUtils.PaywallFileName(), OnPurchacheInfoLoaded);
        else
            VideoCallbackImpl();
    }

    private void OnPurchacheInfoLoaded(byte[] info)
    {
        try
        {
            var paywallInfoJson = JsonConvert.DeserializeObject<PaywallInfoJson>(StringCipher.Decrypt(info));
            GameModel.PaywallInfo.ParcePurchasesFromServer(paywallInfoJson);
        }
        catch (Exception e)
        {
            Debug.LogErrorStatistics(e);
        }
        VideoCallbackImpl();
    }

    private void FirstDispatchRecieved(DispatchJsonObject onlineDispatchJsonObject)
    {
        if (onlineDispatchJsonObject != null)
        {
            OnDispatchRecieved(onlineDispatchJsonObject);
        }
        else if (Holder.Storage.CheckJsonExists(PathUtils.OfflineDispatchFilename()))
        {
            Holder.ResourceLoader.LoadJson<DispatchJsonObject>(PathUtils.OfflineDispatchFilename(), OnDispatchRecieved);
            NotificationCenter.Instance.PostNotification(NotificationName.ON_DISPATCH,
                NotificationCenterHelper.GetDispatchParams(null));
        }
        else
        {
            FailedToLoadInNewLanguage();
        }

        GameModel.isInited = true;
    }

    private void FailedToLoadInNewLanguage()
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_LANGUAGE_LOADING_FAILED);
        Debug.LogWarning("No internet and offline for choosen localization. Loading english");

        Braredex.Localization.Localization.CurrentLanguage = Braredex.Localization.Localization.Language.En;
        Holder.ResourceLoader.LoadJson<DispatchJsonObject>(PathUtils.OfflineDispatchFilename(), OnDispatchRecieved);

        NotificationCenter.Instance.PostNotification(NotificationName.ON_DISPATCH, NotificationCenterHelper.GetDispatchParams(null));
    }

    private void OnDispatchRecieved(DispatchJsonObject dispatchJsonObject)
    {
        NotificationCenter.Instance.PostNotification(NotificationName.ON_REPORT_SETTING_RECIEVED,
            new NotificationArgsReportSettings("RegularMobile", dispatchJsonObject.reportSettings));
        GameModel.ABTestManager.ApplyExternalABTests(dispatchJsonObject.abTest);
        GameModel.Player.AddMessages(dispatchJsonObject.messages);

        GameModel.Map.currentCourseLink = dispatchJsonObject.course.filename;
        LoadOfflineCource();
    }


    private void LoadOfflineCource()
    {
        if (Holder.Storage.CheckJsonExists(GameModel.Map.currentCourseLink))
        {
            LoadMap();
        }
        else if (GlobalNetworkState.CanUseInternet)
        {
            ChangeLanguageFlow();
        }
        else
        {
            FailedToLoadInNewLanguage();
        }
    }

    private void ChangeLanguageFlow()
    {
        Holder.Storage.SetTransactionCompletePolicy(Braredex.Network.ContentUpdater.ContentType.Course,
            Braredex.Network.ContentUpdater.ContentType.Chapter, Braredex.Network.ContentUpdater.ContentType.Level);
        Holder.ContentUpdater.TransactionStateChanged += NewCourseAndChapterReady;
        Holder.ContentUpdater.Launch();
    }

    private void NewCourseAndChapterReady(Braredex.Network.ContentUpdater.UpdatetContentInfo info)
    {
        if (info.downloadState == DownloadState.NotLoaded)
        {
            Holder.ContentUpdater.TransactionStateChanged -= NewCourseAndChapterReady;
            Holder.ContentUpdater.Stop();
            FailedToLoadInNewLanguage();
        }
        else
        {
            if (info.contentType == Braredex.Network.ContentUpdater.ContentType.Chapter &&
                info.downloadState == DownloadState.Loaded)
            {
                Holder.ContentUpdater.TransactionStateChanged -= NewCourseAndChapterReady;
                Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(GameModel.Map.currentCourseLink,
                    OfflineCourseReceived, LoadBase.ResourceContext.Cource);
            }
        }
    }

    private void OfflineCourseReceived(CourseJsonObject courseJson)
    {
        var course = GameModel.Map.ParceCourse(courseJson);
        Holder.ResourceLoader.LoadJsonWithFiles<ChapterJsonObject>(course.chapters[0].filename,
            OfflineChapterReceived, LoadBase.ResourceContext.Chapter);
    }

    private void OfflineChapterReceived(ChapterJsonObject chapterJson)
    {
        GameModel.Map.ParceChapter(chapterJson);
        LoadMap();
    }

    /// <summary>
    /// The map, or a standalone product's main menu with its GUI.
    /// </summary>
    private void LoadMap()
    {
        var standalone = Velnezo.StandAloneGames.MainLogic.StandaloneMainStorage.Instance.ApplicationManager;
        if (standalone.App != null) SceneLoader.Instance.LoadScene(standalone.App.NameOfMainMenuScene, standalone.GuiScene); else
        SceneLoader.Instance.LoadScene("Map", "GUI");
    }
}
#endif
