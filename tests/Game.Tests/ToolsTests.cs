using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The mascot icon of the GUI scene and the FPS counter, in-process on the engine
/// stand-in with the Player's scene table; Map and Level are stood in by scenes holding only an
/// InputBlocker, at their build indices 1 and 2.
/// </summary>
[Collection("Engine")]
public class ToolsTests
{
	private readonly List<string> log = new List<string>();

	private void Open()
	{
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Host.Runner.FindRoot());
		EngineHost.Log = line => log.Add(line);
		Host.Scenes.RegisterAll();
		foreach (string scene in new[] { "Map", "Level" })
			EngineHost.RegisterScene(scene, () => new GameObject("InputBlocker").AddComponent<InputBlocker>());
		GameModel.SettingsWrapper.Init();
		Holder.Create();
	}

	[Fact]
	public void MascotIdlesAndOnlyInTheLevelItsTapReplaysTheQuestion()
	{
		Open();
		var gui = new GameObject("GUI");
		UnityEngine.Object.DontDestroyOnLoad(gui);
		WeldanoIconStateMachine icon = Host.Scenes.AddWeldanoIcon(gui);
		GameModel.Map.assitant = new CourseJsonAssitant(); // a course without assistant sounds
		int clicks = 0;
		NotificationCenter.Instance.AddObserver(this, n => clicks++, NotificationName.ON_WELDANO_ICON_CLICKED);

		SceneManager.LoadScene("Map");
		EngineHost.Frames(3);
		Assert.Equal(WeldanoIconStateMachine.States.Idle, icon.CurrentState);
		EngineHost.Click("GUI/WeldanoIcon");
		EngineHost.Frames(3);
		Assert.Equal(0, clicks);
		Assert.Equal(WeldanoIconStateMachine.States.Idle, icon.CurrentState); // no sound to play: the next tap counts

		SceneManager.LoadScene("Level");
		EngineHost.Frames(3);
		Assert.Equal(WeldanoIconStateMachine.States.Idle, icon.CurrentState);
		EngineHost.Click("GUI/WeldanoIcon");
		EngineHost.Frames(3);
		Assert.Equal(1, clicks);
		NotificationCenter.Instance.RemoveObserver(this, NotificationName.ON_WELDANO_ICON_CLICKED);

		// The level's start subscribes it to the card's fail and success, which play their one-second sound.
		Directory.CreateDirectory(PathUtils.StorageDataPath + "sounds");
		File.WriteAllBytes(PathUtils.StorageDataPath + "sounds/cheer.mp3", new byte[1]);
		bool loaded = false;
		Holder.ResourceLoader.LoadFiles(new Dictionary<string, FileObject> { { "cheer", new FileObject { id = "cheer", type = "mp3", path = "sounds/cheer", md5 = "-" } } }, () => loaded = true, LoadBase.ResourceContext.Level);
		for (int i = 0; i < 100 && !loaded; i++) EngineHost.Frame();
		foreach (string eventName in new[] { "onFailScreen", "onSuccess" })
			GameModel.Map.assitant.events[eventName] = new List<CourseAssistantEvent> { new CourseAssistantEvent { sound = "cheer" } };
		var level = new GameObject("LevelLogic").AddComponent<LevelLogic>();
		level.enabled = false; // no level to load: only its events are used
		NotificationCenter.Instance.RemoveObserver(UnityEngine.Object.FindObjectOfType<ReportCenter>(), NotificationName.ON_LEVEL_STARTED); // reports need a level
		NotificationCenter.Instance.PostNotification(level, NotificationName.ON_LEVEL_STARTED);
		NotificationCenter.Instance.PostNotification(level, NotificationName.ON_CARD_FAIL);
		Assert.Equal(WeldanoIconStateMachine.States.CardFail, icon.CurrentState);
		NotificationCenter.Instance.PostNotification(level, NotificationName.ON_CARD_SUCCESS);
		Assert.Equal(WeldanoIconStateMachine.States.CardSuccess, icon.CurrentState);
		Assert.DoesNotContain(log, line => line.StartsWith("[Exception]"));
	}

	[Fact]
	public void MascotTapOnTheSampleCourseMapPlaysItsSoundAndTakesTheNextTap()
	{
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 60\n", null, data); // the first launch plays the first level; the next one opens the map
		string log = PlayerRun.Run("frames 100\nclick GUI/Weldano/WeldanoIcon\nframes 120\nclick GUI/Weldano/WeldanoIcon\nframes 5\ndump\n", null, data);
		Assert.Matches("WeldanoIcon \\[.*\\] label \"weldano (SoundTalk1|soundCool1|SoundTalk3)\"\n", log);
	}

	[Fact]
	public void FpsCounterShowsTheFrameRate()
	{
		Open();
		Text text = new GameObject("FPS").AddComponent<Text>();
		new GameObject("Tools").AddComponent<FPS>();
		EngineHost.Frames(60);
		Assert.Equal("FPS: " + (int)(1f / Time.deltaTime), text.text);
	}

	[Fact]
	public void MapBannerConceptBarAndCallOutShowTheirData()
	{
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 200\n", null, data); // the first launch plays the first level; the next one opens the map
		string log = PlayerRun.Run("frames 200\ndump\nclick Course tens-ones-en/chapter_1/MapMedia basket/SWFAnimation\nframes 10\ndump\n", null, data);
		string[] dumps = System.Text.RegularExpressions.Regex.Split(log, "(?m)^ResolutionManager ");
		Assert.Contains("ConceptBarElement(Clone) [RectTransform, ConceptDataViewer]", dumps[1]);
		Assert.Contains("SettingsModal (inactive) [", dumps[1]);
		Assert.Contains("SettingsModal [", dumps[2]);
		Assert.DoesNotContain("[Exception]", log);

		// A level started from the map: back on the map, the parent dashboard's call-out counts it.
		log = PlayerRun.Run("frames 200\nclick Course tens-ones-en/chapter_1/level_101\nframes 120\nclick GUI/LevelGUI/Buttons/PauseButton\nframes 5\n"
			+ "click GUI/LevelGUI/PausePanel/MapButton\nframes 200\ndump\n", null, data);
		Assert.Matches("CallOut \\[.*\\n\\s+Bubble \\[RectTransform\\]\\n\\s+LevelCount \\[RectTransform, Text\\] \"1\"", log);
	}
}
