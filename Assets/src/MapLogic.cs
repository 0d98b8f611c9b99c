/*
 * Builds the course map scene. Start posts a map-opened notification, creates the player
 * character, then either parses the full course JSON or, when a course is already in the model,
 * fetches modified info to decide between reparsing and just loading its files. Once the model
 * reports its chapters built, paywall content is refreshed, a paywall may be shown, and a named
 * coroutine loads chapter files in priority order. After the front block of required chapters
 * loads, StartMap focuses the camera, plays any pending level-finish animation and runs modals and
 * content updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Braredex;
using Braredex.SWF;
using Velnezo.Paywall.Html;
using UnityEngine;

public class MapLogic : MonoBehaviour
{
	private static bool isWifiAlertShown = false;
	private LevelView finishedLevel;

	public MapCharacter mapCharacter;
	[SerializeField]
	private string courseLink;

	[SerializeField]
	private CourseView courseView;

	public event Action<Chapter, bool> ChapterWasLoaded;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before Awake and after destruction.
	/// </summary>
	public static MapLogic Instance {get; private set;}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MAP_OPENED);

		CreatePlayer();
		LoadCourseJson();
	}


	private void OnDestroy()
	{
		Instance = null;
		// Unity's string overload of StopCoroutine only stops coroutines started by name, which is
		// how cor_LoadChaptersFiles is started; input is also unblocked in case destruction
		// interrupts FinishLevel or cor_StartLevel.
		StopCoroutine("cor_LoadChaptersFiles");
		InputBlocker.Instance.SetBlockedState(false, typeof(MapLogic));
	}

	private void CreatePlayer()
	{
		GameObject player_go = new GameObject("player_controller");
		player_go.transform.parent = this.transform;
		
		mapCharacter = player_go.AddComponent<MapCharacter>();
		mapCharacter.Init(player_go);
	}

	private void LoadCourseJson()
	{
		// With no course in the model a full parse runs; otherwise only the modified info is
		// fetched to check whether the cached course is stale.
		courseLink = GameModel.Map.currentCourseLink;
		if (GameModel.Map.course == null)
		{
			Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
		}
		else
		{
			Holder.ResourceLoader.LoadJson<CourseJsonModifiedInfo>(courseLink, VerifyCource);
		}
		Debug.Log("LoadCourseJson");
	}
	
	private void VerifyCource(CourseJsonModifiedInfo json)
	{
		Debug.Log("VerifyCource need change " + GameModel.Map.course.IsNeedChangeCourse(json));
		if (GameModel.Map.course.IsNeedChangeCourse(json))
		{
			Holder.ResourceLoader.LoadJsonWithFiles<CourseJsonObject>(courseLink, ParseCourse, LoadBase.ResourceContext.Cource);
        }
		else
		{
			// Course unchanged: the parsed model is reused and only its files are loaded before
			// the view is built.
			Holder.ResourceLoader.LoadFiles(GameModel.Map.course.files, () =>
			{
				CreateCource(GameModel.Map.course);
			}, LoadBase.ResourceContext.Chapter);
		}
	}

	private void ParseCourse(CourseJsonObject jsonObject)
	{
		// The map model is cleared before the new course is parsed into it.
		GameModel.Map.Clear();
		CreateCource(GameModel.Map.ParceCourse(jsonObject));
	}

	private void CreateCource(Course course)
	{
		// Registered before courseView.Init so the callback is in place whenever the model reports
		// its chapters built.
		GameModel.Map.chaptersModelWasBuilt = OnChaptersModelWasBuilt;

		GameObject course_go = new GameObject("Course " + course.id);
		courseView = course_go.AddComponent<CourseView>();
		courseView.Init(course);
		SwipeCamera.Instance.LimitSwipeCamera();
	}

	private void TryLoadVideoPaywall()
	{
		if (GameModel.Map.course.paywallVideo == null)
		{
			Debug.LogWarning("paywall video is null");
			return;
		}
		
		Holder.ResourceLoader.WritePaywallVideoTo(GameModel.Map.course.paywallVideo.videoId);
	}
	
	private void TryReloadPaywall()
	{
		if (GameModel.Map.course.paywalls == null || GameModel.Map.course.paywalls.Length < 1)
		{
			Debug.LogWarning("paywalls array is empty");
			return;
		}
		// A paywall is reloaded when none is stored yet or when the course paywall id is greater,
		// e.g. stored 3 and course 5 reloads, course 3 does not; both must parse as integers or
		// int.Parse throws.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(string.Empty)))
		{
			ReloadPaywall();
		}
		else
		{
			int lastPlayerPaywall = int.Parse(PlayerPrefs.GetString(string.Empty));
			int currentCoursePaywall = int.Parse(GameModel.Map.course.GetPaywall().id);
			
			if (currentCoursePaywall > lastPlayerPaywall)
			{
				ReloadPaywall();
			}
		}
	}

	private void ReloadPaywall()
	{
		byte[] paywallData = Holder.ResourceLoader.GetPaywallData(GameModel.Map.course.GetPaywall().id);
		if (paywallData == null)
		{
			Debug.LogWarning("paywall bytes is null");
			return;
		}
		
		// Extraction goes to a temp folder, and the live folder is replaced only if index.html
		// came out of the archive, otherwise the old paywall stays.
		FileUtils.ExtractZipFileManual(paywallData, PathUtils.StorageTempHtmlPaywallPath);
		if (System.IO.File.Exists(PathUtils.StorageTempHtmlPaywallPath + "index.html"))
		{
			FileUtils.ClearDirectory(PathUtils.StorageHtmlPaywallPath);
			FileUtils.CopyDirectory(PathUtils.StorageTempHtmlPaywallPath, PathUtils.StorageHtmlPaywallPath, true, true);
			FileUtils.ClearDirectory(PathUtils.StorageTempHtmlPaywallPath);
		}
		
		PlayerPrefs.SetString(string.Empty, GameModel.Map.course.GetPaywall().id);
	}

	private void OnChaptersModelWasBuilt(Course course)
	{
		TryReloadPaywall();
		TryLoadVideoPaywall();
		
		Condition paywallCondition;
		// The paywall is only offered when a paywall condition exists and the player has no
		// purchase; Process decides whether the callback runs.
		if (Holder.ConditionalSystem.GetPaywallCondition(out paywallCondition))
		{
			if(!GameModel.PaywallInfo.HasAnyPurchase)
			{
				paywallCondition.Process(() => this.ShowPaywall());
			}
		}
		
		// Started by name so the StopCoroutine calls in OnDestroy and cor_StartLevel can stop it.
		StartCoroutine("cor_LoadChaptersFiles", FormChaptersLoadingQueue(course));
	}

	private void ShowPaywall()
	{
		SceneLoader.Instance.LoadPaywall(PaywallSourceType.LevelExit);
	}

	private Queue<ChapterLoadingElement> FormChaptersLoadingQueue(Course course)
	{
		// Falls back to the first chapter when no chapter holds the last played level; an empty
		// chapter list throws here.
		Chapter focusedChapter = course.chapters.Find(c => c.ContainsLevel(GameModel.Player.LastLevelPlayedId)) ?? course.chapters[0];
		int level = course.chapters.IndexOf(focusedChapter);

		Queue<ChapterLoadingElement> chaptersToLoad = new Queue<ChapterLoadingElement>();

		ChapterLoadingElement chapterLoadingElement = new ChapterLoadingElement()
		{
			chapter = focusedChapter,
			isRequeredToStart = true
		};

		
		chaptersToLoad.Enqueue(chapterLoadingElement);

		// When the last played level ends its chapter, the next chapter is also marked required so
		// the map can start with it loaded.
		bool hasStopAfterFirstChapter = focusedChapter.IsLastLevelInChapter(GameModel.Player.LastLevelPlayedId);

		// Expands outward, alternating after and before the focus: 5 chapters with focus at 2 give
		// 2, 3, 1, 4, 0, and out-of-range indices are skipped.
		for(int i = 1; i < course.chapters.Count; i++)
		{
			int index = level + i;
			AddChapterToLoadingQueue(index, chaptersToLoad, course);

			if (hasStopAfterFirstChapter)
			{
				hasStopAfterFirstChapter = false;
				// If level + 1 was out of range, Last() is the focused chapter, which is already
				// required.
				chaptersToLoad.Last().isRequeredToStart = true;
			}

			index = level - i;
			AddChapterToLoadingQueue(index, chaptersToLoad, course);
		}

		// OrderBy is stable and false sorts first, so required chapters move to the front in their
		// original order.
		return new Queue<ChapterLoadingElement>(chaptersToLoad.OrderBy(c => !c.isRequeredToStart));
	}

	private void AddChapterToLoadingQueue(int index, Queue<ChapterLoadingElement> chaptersToLoad, Course course)
	{
		if (index < 0 || index >= course.chapters.Count)
		{
			return;
		}

		var chapter = course.chapters[index];
		// Duplicates are detected by chapter reference.
		if (chaptersToLoad.Any(ch => ch.chapter == chapter))
		{
			return;
		}
		// The chapter the paywall asked to focus is required too, so the camera can focus on it at
		// start.
		var chapterLoadingElement = new ChapterLoadingElement()
		{
			chapter = chapter,
			isRequeredToStart = chapter.id == GameModel.PaywallInfo.chapterFocusfromPaywall
		};
		chaptersToLoad.Enqueue(chapterLoadingElement);
	}

	IEnumerator cor_LoadChaptersFiles(Queue<ChapterLoadingElement> chaptersLoad)
	{
		while(chaptersLoad.Count != 0)
		{
			ChapterLoadingElement loadingElement = chaptersLoad.Dequeue();

			// Required chapters load at once; StartMap runs when the next entry is not required or
			// none remain, i.e. after the front block.
			if (loadingElement.isRequeredToStart)
			{
				// Non-full chapters load no files and raise no event, but still count toward
				// starting the map.
				if (loadingElement.chapter.isFullChapter)
				{
					yield return Holder.ResourceLoader.LoadFiles(loadingElement.chapter.files,  null, LoadBase.ResourceContext.Chapter);
					if (ChapterWasLoaded != null)
					{
						ChapterWasLoaded(loadingElement.chapter, true);
					}
				}
				
				if (chaptersLoad.Count == 0 || !chaptersLoad.Peek().isRequeredToStart)
				{
					StartMap();
				}
			}
			else
			{
				// Background loading waits until FinishLevel clears LevelCompleteResponse, then a
				// further 1.5 s.
				while (GameModel.Player.LevelCompleteResponse != null)
				{
					yield return null;
				}

				yield return new WaitForSeconds(1.5f);

				if(loadingElement.chapter.isFullChapter)
				{
					yield return Holder.ResourceLoader.LoadFiles(loadingElement.chapter.files,
						null, LoadBase.ResourceContext.Chapter);
					if (ChapterWasLoaded != null)
					{
						ChapterWasLoaded(loadingElement.chapter, false);
					}
					yield return null;
				}
			}
		}
		yield return null;
		// Posted only when the queue is drained; stopping the coroutine skips it.
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MAP_BUILT);
	}
	
	private void StartMap()
	{
		if (string.IsNullOrEmpty(GameModel.PaywallInfo.chapterFocusfromPaywall))
		{
			SwipeCamera.Instance.FocusOnPlayer(false);
		}
		else
		{
			SwipeCamera.Instance.FocusOnChapterById(GameModel.PaywallInfo.chapterFocusfromPaywall, false);
			// The focus request is consumed so later map openings focus on the player.
			GameModel.PaywallInfo.chapterFocusfromPaywall = string.Empty;
		}

		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MAP_START);
		Braredex.SWF.Cache.Instance.ClearUnusedData();
		// If finishedLevel was never set, FinishLevel exits at once and LevelCompleteResponse
		// stays non-null, holding background loading.
		if (GameModel.Player.LevelCompleteResponse != null)
		{
			StartCoroutine(FinishLevel(finishedLevel));
		}

		SceneLoader.Destroy();
		ShowModal();
	}

	public void OnLastLevelPlayedCreated(LevelView level)
	{
		// A pending completion puts the character at the finish spot and remembers the level for
		// FinishLevel.
		if (GameModel.Player.LevelCompleteResponse != null)
		{
			finishedLevel = level;
			mapCharacter.PlaceOnLevelFinish(level.transform);
		}
		else
		{
			mapCharacter.PlaceOnLevel(level.transform);
		}
	}

	private void ShowModal()
	{
		if (!GameModel.PaywallInfo.SaleCheck())
		{
			Condition modalCondition;
			if (Holder.ConditionalSystem.GetModalsCondition(out modalCondition))
			{
				modalCondition.Process();
			}
		}

		if(GlobalNetworkState.CanUseInternet)
		{
			Holder.ContentUpdater.Launch();
		}

		if(Holder.ContentUpdater.StopedByMemory)
		{
			DriveSpaceHandler handler = new DriveSpaceHandler();
			handler.ShowLimitWarning();
		}
	}


	private IEnumerator FinishLevel(LevelView level)
	{
		if(level == null)
		{
			yield break;
		}

		// Blocked under the MapLogic key; released at the end or in OnDestroy.
		InputBlocker.Instance.SetBlockedState(true, typeof(MapLogic));

		switch (GameModel.Player.LevelCompleteResponse.type)
		{
			case LevelCompleteType.Success:
				yield return StartCoroutine(level.DropStars());
				break;
			case LevelCompleteType.FirstTimeComplete:
				yield return StartCoroutine(level.DropStars());
				AnimateUnlockLevels();
				break;
            default:
                break;
		}
		
		// Falls back to the finished level when the next is not open, has no view or the result
		// was Failed.
		LevelView nextLevel = GetNextLevel(level.currentLevel.id) ?? level;

		GameModel.Player.LastLevelPlayedId = nextLevel.currentLevel.id;
		mapCharacter.gameObject.SetActive(true);
		yield return StartCoroutine(mapCharacter.JumpFromLevel(level, nextLevel.transform));

		// Clearing this releases the waiting loop in cor_LoadChaptersFiles.
		GameModel.Player.LevelCompleteResponse = null;
		finishedLevel = null;

		InputBlocker.Instance.SetBlockedState(false, typeof(MapLogic));
	}

	private LevelView GetNextLevel(string levelId)
	{
		string nextLevelId = GameModel.Map.GetNextLevelId(levelId);
		LevelView nextLevel = courseView.GetLevelView(nextLevelId);
		if(GameModel.Player.IsLevelOpen(nextLevelId) && nextLevel != null && GameModel.Player.LevelCompleteResponse.type != LevelCompleteType.Failed)
		{
			return nextLevel;
		}
		
		return null;
	}

	private void AnimateUnlockLevels()
	{
		foreach(string id in GameModel.Player.levelsToUnlockAnimate)
		{
			LevelView level = courseView.GetLevelView(id);
			if(level != null)
			{
				StartCoroutine(level.UnlockLevel());
			}
		}

		// Cleared after the animations start so each unlock plays once.
		GameModel.Player.levelsToUnlockAnimate.Clear();
	}

	public void StartLevel(LevelView levelView)
	{
		StartCoroutine(cor_StartLevel(levelView));
	}

	IEnumerator cor_StartLevel(LevelView levelView)
	{
		// Background chapter loading is halted before leaving, and chapter resources are cleared
		// after the walk animation.
		StopCoroutine("cor_LoadChaptersFiles");
		GameModel.Player.LastLevelPlayedId = levelView.currentLevel.id;
		InputBlocker.Instance.SetBlockedState(true, typeof(MapLogic));
		yield return StartCoroutine(mapCharacter.StartLevel(levelView.transform));

		AudioProvider.BackgroundMusicPlayer.StopAllSounds();
		Holder.ResourceLoader.Clear(LoadBase.ResourceContext.Chapter);
		InputBlocker.Instance.SetBlockedState(false, typeof(MapLogic));
		Braredex.AppServer.AppServer.ProcessLink("app://level?open=" + levelView.currentLevel.id, true);
	}

	/// <summary>
	/// Queue entry; isRequeredToStart puts the chapter in the front block loaded before the map
	/// starts.
	/// </summary>
	public class ChapterLoadingElement
	{
		public Chapter chapter;
		public bool isRequeredToStart;
	}
}
