/*
 * Plays a product's mini-game level inside the test process and checks the match-3 game.
 * MiniGameLevel.Start boots the engine on a new temporary data folder and applies the product's
 * strategy to the settings and to scene registration. It then unpacks the offline data, installs a
 * course whose only level is the product's, and loads the scene, while collecting error and
 * exception log lines into Errors. Each match-3 test searches the live field depth-first for three
 * neighbouring cells of one colour, drags through the matching view cells' screen points, and
 * waits for the field to take input again. The field, the course and Errors are static, so every
 * test must call Start first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Plays a product's sample mini-game level in-process: the product's strategy, the Holder, the product's offline data
/// unpacked as a first launch does (Assets/FOLDER/StreamingAssets), its level as the only level of the course, then
/// scene Level (or the given scenes, on the given screen), whose LevelLogic builds the card through CustomCardBuilder and LevelFactory.
/// </summary>
public static class MiniGameLevel
{
	/// <summary>
	/// Static and shared by every test. Start clears it, so it only holds lines logged since the
	/// last Start.
	/// </summary>
	public static readonly List<string> Errors = new List<string>();

	public static void Start(string product, bool tutorial, Vector2 screen = default(Vector2), params string[] scenes)
	{
		string root = Host.Runner.FindRoot();
		// A fresh random folder on each call, so saved data from an earlier test cannot reach this
		// one.
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), root);
		// The default Vector2 is zero, so the resolution only changes when a size is passed.
		if (screen != Vector2.zero) Screen.SetResolution((int)screen.x, (int)screen.y, true);
		Errors.Clear();
		// Only lines that begin with "[Error]" or "[Exception]" are kept. Every other log line is
		// dropped.
		EngineHost.Log = line => { if (line.StartsWith("[Error]") || line.StartsWith("[Exception]")) Errors.Add(line); };
		// The variable is set only around SettingsWrapper.Init and cleared right after, so it
		// cannot leak into later starts.
		Environment.SetEnvironmentVariable("APP_STRATEGY", product);
		GameModel.SettingsWrapper = new SettingsWrapper();
		GameModel.SettingsWrapper.Init();
		Environment.SetEnvironmentVariable("APP_STRATEGY", null);
		// AppStrategy follows the same pattern: it is set only while the scenes register, then
		// cleared.
		EngineHost.AppStrategy = product;
		Host.Scenes.RegisterAll();
		EngineHost.AppStrategy = null;
		Holder.Create();
		// The product's StreamingAssets are packed before InitOfflineData, which then unpacks them
		// as a first launch does. The two frames give that work time to run.
		Host.Runner.PackStreamingAssets(product);
		Holder.Storage.InitOfflineData(() => { });
		EngineHost.Frames(2);
		// The level id equals the product name, and its file is the product name plus ".json", for
		// example "StandAloneToyStore.json".
		Chapter chapter = new Chapter { id = product, extensionTags = new List<string>(), isFullChapter = true, mainLevels = new List<LevelHeader> { new LevelHeader { id = product, filename = product + ".json" } } };
		GameModel.Map.course = new Course(new CourseJsonObject()) { chapters = new List<Chapter> { chapter } };
		GameModel.Player.CreateLevelProgress(chapter);
		GameModel.Player.LastLevelPlayedId = product;
		StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = tutorial;
		StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = 0;
		// With no scenes given, only "Level" loads. Otherwise the first scene replaces the current
		// one and each later scene is added on top.
		SceneManager.LoadScene(scenes.Length > 0 ? scenes[0] : "Level");
		foreach (string scene in scenes.Skip(1)) SceneManager.LoadScene(scene, LoadSceneMode.Additive);
		EngineHost.Frames(10);
	}

	/// <summary>Screen point of a world point, for taps and drags.</summary>
	public static Vector3 ToScreen(Vector3 world)
	{
		// Needs a loaded scene with a main camera, because Camera.main is read on every call.
		return Camera.main.WorldToScreenPoint(world);
	}
}

/// <summary>
/// xUnit runs the tests of one collection one after another. These tests need that, because the
/// engine state is static.
/// </summary>
[Collection("Engine")]
public class Match3Tests
{
	/// <summary>
	/// Read fresh on every access, so a search always sees the field as it is after the last move.
	/// </summary>
	private static List<Match3CellLogic> Cells { get { return Match3Logic.Instance.gameField.GetCells(); } }

	// A path of three neighbouring cells of one colour (-1 matches any), from the given start.
	private static List<Match3CellLogic> Path(List<Match3CellLogic> path)
	{
		if (path.Count == 3) return path;
		// The path's colour is its first colour that is not -1. For example, a path coloured [-1,
		// 3] has colour 3, and an all-wildcard path stays -1.
		int color = path.Select(c => c.GetGem().Color).FirstOrDefault(c => c != -1, -1);
		foreach (Match3CellLogic next in Cells.Where(c => !path.Contains(c) && c.IsNeighbour(path.Last())))
		{
			int g = next.GetGem().Color;
			// A neighbour is taken if either side is a wildcard or the colours match. Append
			// builds a new list, so a failed branch leaves the caller's path unchanged.
			List<Match3CellLogic> found = g == -1 || color == -1 || g == color ? Path(path.Append(next).ToList()) : null;
			if (found != null) return found;
		}
		return null;
	}

	// Drags through the path's cells and waits until the field takes input again.
	private static void Drag(Match3GameManager manager, List<Match3CellLogic> path)
	{
		// A logic cell is mapped to its view cell by id, and the view cell's world position is
		// turned into a screen point.
		EngineHost.DragPath(path.Select(c => (Vector2)MiniGameLevel.ToScreen(Match3View.Instance.gameField.GetCells()[c.GetId()].GetPosition())).ToArray());
		// Runs at least 20 frames, then keeps going until input is enabled, up to 600 frames, and
		// stops early once the level completes. For example, if input returns at frame 5, the wait
		// still lasts 20 frames.
		for (int i = 0; i < 600 && (i < 20 || !manager.inputEnabled) && !manager.levelCompleted; i++) EngineHost.Frame();
	}

	[Fact]
	public void ClearingLinesThroughTheToyFreesItAndSucceedsTheCard()
	{
		MiniGameLevel.Start("StandAloneToyStore", false);
		EngineHost.Frames(60);
		Match3GameManager manager = Match3GameManager.Instance;
		for (int move = 0; move < 300 && !manager.levelCompleted; move++)
		{
			// OrderBy is stable, so the toy cells come first and any path that starts at the toy
			// is tried before the others.
			List<Match3CellLogic> starts = Cells.OrderBy(c => c.GetGem().Type == "toy" ? 0 : 1).ToList();
			// First throws if no cell starts a path, which fails the test.
			Drag(manager, starts.Select(c => Path(new List<Match3CellLogic> { c })).First(p => p != null));
		}
		Assert.True(manager.levelCompleted);
		// Gives the completed card 200 frames to reach its final screen before the checks.
		EngineHost.Frames(200);
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.Equal(LevelState.FinalScreen, LevelLogic.Instance.LevelState);
		Assert.True(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores > 0);
	}

	[Fact]
	public void TutorialTakesItsThreeGuidedPathsThenTurnsOff()
	{
		MiniGameLevel.Start("StandAloneToyStore", true);
		EngineHost.Frames(60);
		Match3GameManager manager = Match3GameManager.Instance;
		for (int step = 0; step < 3; step++)
		{
			Assert.True(manager.IsTutorialOn);
			// Each step of the current tutorial is a list of [col, row] pairs. They are turned
			// into field indices so the drag follows the guided path.
			Drag(manager, manager.settings.tutorialSteps[manager.settings.tutorialCurStep].Select(i => Cells[manager.logic.gameField.GetIndexByColRow(i[0], i[1])]).ToList());
		}
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.False(manager.IsTutorialOn);
	}

	[Fact]
	public void RocketInThePathClearsItsWholeRow()
	{
		MiniGameLevel.Start("StandAloneToyStore", false);
		EngineHost.Frames(60);
		Match3GameManager manager = Match3GameManager.Instance;
		// Picks a path with no toy on it, so the drag is a plain match that the rocket rides
		// along.
		List<Match3CellLogic> path = Cells.Where(c => c.GetGem().Type != "toy").Select(c => Path(new List<Match3CellLogic> { c })).First(p => p != null && p.All(c => c.GetGem().Type != "toy"));
		// Setting the gem's Value to the index of rocket_horizontal's name in gemNames makes the
		// path's first gem a horizontal rocket.
		path[0].GetGem().Value = manager.settings.gemNames.IndexOf(Match3Settings.Rockets.rocket_horizontal.ToString());
		// Keeps the gem object held by each non-toy cell of the rocket's row, before the drag.
		Dictionary<Match3CellLogic, Match3GemLogic> row = Cells.Where(c => c.GetRow() == path[0].GetRow() && c.GetGem().Type != "toy").ToDictionary(c => c, c => c.GetGem());
		Drag(manager, path);
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		// Every cell in that row must now hold a different gem object, which shows that the whole
		// row was cleared and refilled.
		Assert.All(row, cell => Assert.NotSame(cell.Value, cell.Key.GetGem()));
	}
}
