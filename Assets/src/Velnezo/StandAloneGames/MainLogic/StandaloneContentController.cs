/*
 * Loads the course and its first chapter, may then run the content updater, and raises
 * ContentIsReady when done. With no course in memory, the full course JSON is loaded and parsed.
 * Otherwise only its modification info is fetched: the course is reloaded when IsNeedChangeCourse
 * says so, and its files are loaded when it does not. CheckContentAndPlay uses a language change
 * to decide whether the next pass runs the updater.
 */
using System;

namespace Velnezo.StandAloneGames.MainLogic
{
	public class StandaloneContentController
	{
		/// <summary>
		/// Saved in LoadCourseJson so VerifyCource reloads the same link.
		/// </summary>
		private string courseLink;
		
		/// <summary>
		/// Starts with a no-op handler, so raising it never meets null.
		/// </summary>
		public event Action ContentIsReady = () => { };
		
		public bool IsNeedUpdateContent
		{
			get;
			private set;
		}
		
        public void PrepareContent()
        {
            SceneLoader.Destroy();
            LoadCourseJson();
        }
		
		public void LoadCourseJson()
        {	
            courseLink = GameModel.Map.currentCourseLink;
			
            if (GameModel.Map.course == null)
            {
                Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
                return;
            }
			
            Holder.ResourceLoader.LoadJson<CourseJsonModifiedInfo>(courseLink, VerifyCource);
        }
		
		
		private void VerifyCource(CourseJsonModifiedInfo json)
        {
            if (GameModel.Map.course.IsNeedChangeCourse(json))
            {
                Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
                return;
            }
			
            Holder.ResourceLoader.LoadFiles(GameModel.Map.course.files, () =>
            {
                CreateCource(GameModel.Map.course);
            }, LoadBase.ResourceContext.Chapter);
        }
		
		private void ParseCourse(CourseJsonObject jsonObject)
        {
			CreateCource(GameModel.Map.ParceCourse(jsonObject));
        }
		
		private void CreateCource(Course course)
        {
            // Requires at least one chapter; only the first one is loaded.
            Holder.ResourceLoader.LoadJsonWithFiles<ChapterJsonObject>(course.chapters[0].filename, OfflineChapterReceived, LoadBase.ResourceContext.Chapter);
        }
		
		private void OfflineChapterReceived(ChapterJsonObject chapterJson)
		{
			Chapter chapter = GameModel.Map.ParceChapter(chapterJson);
            // Requires the chapter to have at least one main level.
            GameModel.Player.LastLevelPlayedId = chapter.mainLevels[0].id;
			
            // Without internet, or with no update requested, content counts as ready at once.
            if (GlobalNetworkState.CanUseInternet && StandaloneMainStorage.Instance.ContentController.IsNeedUpdateContent)
            {
                // Whichever handler fires first removes both, so ContentIsReady is raised once per
                // launch.
                Holder.ContentUpdater.TransactionStateChanged += OnTransactionStateChanged;
                Holder.ContentUpdater.CourceIsReady += OnCourceIsReady;

                Holder.ContentUpdater.Launch();
            }
			
            else
			{
                ContentIsReady.InvokeSelf();
			}
		}
		
		~StandaloneContentController()
		{
			Holder.ContentUpdater.TransactionStateChanged -= OnTransactionStateChanged;
		}
		
		private void OnTransactionStateChanged(Braredex.Network.ContentUpdater.UpdatetContentInfo state)
        {
            // A NotLoaded state also ends the wait, so play proceeds without updated content.
            if (state.downloadState == DownloadState.NotLoaded)
            {
                Holder.ContentUpdater.CourceIsReady -= OnCourceIsReady;
                Holder.ContentUpdater.TransactionStateChanged -= OnTransactionStateChanged;

                ContentIsReady.InvokeSelf();
                return;
            }

            // Other states, such as non-level content loading, are ignored and the wait continues.
            if (state.contentType == Braredex.Network.ContentUpdater.ContentType.Level && state.downloadState == DownloadState.Loaded)
            {
                Holder.ContentUpdater.CourceIsReady -= OnCourceIsReady;
                Holder.ContentUpdater.TransactionStateChanged -= OnTransactionStateChanged;

                ContentIsReady.InvokeSelf();
            }
        }

        private void OnCourceIsReady()
        {
            Holder.ContentUpdater.CourceIsReady -= OnCourceIsReady;
            Holder.ContentUpdater.TransactionStateChanged -= OnTransactionStateChanged;

            ContentIsReady.InvokeSelf();
        }

        public void CheckContentAndPlay(Braredex.Localization.Localization.Language languageOnStart)
        {
            // A language change stops the updater, flags an update for OfflineChapterReceived and
            // reloads the Init scene behind the loading screen.
            if (languageOnStart != Braredex.Localization.Localization.CurrentLanguage)
            {
                Holder.ContentUpdater.Stop();
                IsNeedUpdateContent = true;

                SceneLoader.Instance.ShowLoadingScreen();
                SceneLoader.Instance.LoadScene("Init", "StandaloneGUI", false);
            }
            else
            {
                // With the same language, no update is flagged and the level scene loads directly.
                IsNeedUpdateContent = false;

                SceneLoader.Instance.LoadScene("StandaloneLevel", "StandaloneGUI", false);
            }
        }
	}
}
