using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Velnezo.StandAloneGames.MainLogic;
using Xunit;

/// <summary>
/// The standalone products, run as the Player on a data folder seeded with the shared standalone course
/// (Data/Standalone: its chapter names the one level) and a level: a mini-game's sample (Data/PRODUCT) or the
/// regular sample tap card 101 (tap the red ball at 480 360 to win). Taps are listed in stubs/Player/Scenes.Standalone.cs.
/// </summary>
[Collection("Engine")]
public class StandaloneTests
{
	private const string Play = "frames 200\nclick MainMenu/PlayButton\nframes 100\n";

	internal static string Seed(string product = null)
	{
		string root = Host.Runner.FindRoot(), data = PlayerRun.NewDataFolder(), seed = Path.Combine(root, "tests", "Game.Tests", "Data", "Standalone");
		string offline = Path.Combine(root, "001_Velnezo", "StreamingAssets", "OfflineData");
		foreach (string file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(data, Path.GetRelativePath(seed, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		string jsons = Path.Combine(data, "Data", "jsons"), chapter = Path.Combine(jsons, "standalone_chapter.json");
		File.WriteAllText(chapter, File.ReadAllText(chapter).Replace("PRODUCT", product ?? "101"));
		Directory.CreateDirectory(Path.Combine(data, "Data", "swfs"));
		Directory.CreateDirectory(Path.Combine(data, "Data", "levels"));
		if (product == null)
		{
			File.Copy(Path.Combine(offline, "jsons", "level_101.json"), Path.Combine(jsons, "101.json"));
			foreach (string file in Directory.GetFiles(Path.Combine(offline, "levels"))) File.Copy(file, Path.Combine(data, "Data", "levels", Path.GetFileName(file)));
		}
		else
		{
			foreach (string file in Directory.GetFiles(Path.Combine(root, "tests", "Game.Tests", "Data", product)))
				File.Copy(file, file.EndsWith(".json") ? Path.Combine(jsons, product + ".json") : Path.Combine(data, "Data", "swfs", Path.GetFileName(file)));
		}
		return data;
	}

	[Fact]
	public void ToyStoreStartsFromItsMenuIntoItsGame()
	{
		string log = PlayerRun.Run("frames 1\ndump\nframes 199\ndump\n" + Play + "dump\n", "StandAloneToyStore", Seed("StandAloneToyStore"));

		Assert.Contains("\n    LoadingText [RectTransform, Text, TextSettingsComponent] \"Loading\"", log);
		Assert.Contains("\nMainMenu [RectTransform, ScrollPanelsController]", log);
		Assert.Matches(new Regex(@"\nCard_1 \[.*Match3GameManager"), log.Substring(log.LastIndexOf("\nStandaloneGUI [")));
		Assert.Contains("\n  Hud [RectTransform]\n", log);
	}

	[Fact]
	public void WinScreenShowsTheScoresThenPlaysAgain()
	{
		// Bike's layout puts the win screen's play button at 640 129.
		string log = PlayerRun.Run(Play + "tap 480 360\nframes 300\ndump\ntap 640 129\nframes 100\ndump\n", "StandAloneBike", Seed());
		string win = log.Substring(0, log.LastIndexOf("\nStandaloneGUI ["));

		Assert.Contains("\n  WinViewer [RectTransform, WinViewer]\n", win);
		Assert.Contains("HighScore [RectTransform, Text, TextSettingsComponent] \"0\"", win);
		Assert.Contains("NewImage [RectTransform, Image, ImageSettingComponent]\n", win);
		Assert.Contains("\n  WinViewer (inactive)", log.Substring(win.Length));
		Assert.Contains("\nCard_c101 [", log.Substring(win.Length));
	}

	[Fact]
	public void PauseResumesRestartsAndExitsToTheMenu()
	{
		string log = PlayerRun.Run(Play + "tap 60 660\nframes 40\ndump\ntap 640 500\nframes 20\ndump\ntap 60 660\nframes 40\ntap 640 300\nframes 30\n"
			+ "tap 60 660\nframes 40\ntap 640 400\nframes 60\ndump\n", "StandAloneMathRace", Seed());
		string[] dumps = log.Split("\nResolutionManager [");

		Assert.Contains("\n  PausePanel [RectTransform, StandalonePauseLevel, Image]\n", dumps[1]);
		Assert.Contains("\n  Hud [RectTransform]\n", dumps[2]);
		Assert.Contains("\nMainMenu [RectTransform, ScrollPanelsController]", dumps[3]);
		Assert.DoesNotContain("LevelLogic", dumps[3]);
	}

	[Fact]
	public void MenuSettingsAndTheParentGateBeforeTheStoreLink()
	{
		string data = Seed();
		string log = PlayerRun.Run("frames 200\ntap 60 660\nframes 300\ntap 540 360\ntap 840 520\nframes 5\ntap 60 660\nframes 300\ntap 640 200\nframes 300\n"
			+ "click MainMenu/Panels/Secure/Number1\nframes 300\ntap 640 200\nframes 300\nclick MainMenu/Panels/Secure/Number0\nframes 300\n"
			+ "click MainMenu/PlayButton\nframes 200\ndump\n", "StandAloneToyStore", data);

		Assert.Single(Regex.Matches(log, @"\[OpenURL\] https://play.google.com/store/apps/details\?id=com.velnezo.weldano"));
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
		Assert.Contains("\"SoundPlayerMute\":\"i:1\"", prefs);
		// The language changed on the menu, so play goes back through Init (its content) to the menu.
		Assert.Equal(2, Regex.Matches(log, @"\[Log\] DeviceId").Count);
		Assert.Contains("\nMainMenu [", log);
		Assert.DoesNotContain("LevelLogic", log);
	}

	[Fact]
	public void HighScoreRisesOnlyOnABetterScoreAndTheTutorialFlagIsKept()
	{
		string folder = PlayerRun.NewDataFolder();
		EngineHost.Init(folder, Host.Runner.FindRoot());
		var output = new OutputMediator();
		int changes = 0;
		output.HighScoreChanged += () => changes++;
		output.Scores = 5;
		Assert.Equal(5, output.HighScore);
		output.Scores = 3;
		Assert.Equal(5, output.HighScore);
		Assert.Equal(2, changes); // the first score ever, and 5 over it
		new StandaloneTutorialManager().IsTutorialOn = false;
		PlayerPrefs.Save();

		EngineHost.Init(folder, Host.Runner.FindRoot());
		Assert.Equal(5, new OutputMediator().HighScore);
		Assert.False(new StandaloneTutorialManager().IsTutorialOn);
	}
}
