using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Velnezo.StandAloneGames.MainLogic;
using Xunit;

/// <summary>
/// The standalone products, run as the Player's first launch of a product, which unpacks the product's sample course
/// (Assets/FOLDER/StreamingAssets: its chapter names the product's one level). Taps are listed in stubs/Player/Scenes.Standalone.cs.
/// </summary>
[Collection("Engine")]
public class StandaloneTests
{
	private const string Play = "frames 200\nclick MainMenu/PlayButton\nframes 100\n";

	[Fact]
	public void ToyStoreStartsFromItsMenuIntoItsGame()
	{
		string log = PlayerRun.Run("frames 1\ndump\nframes 199\ndump\n" + Play + "dump\n", "StandAloneToyStore");

		Assert.Contains("\n    LoadingText [RectTransform, Text, TextSettingsComponent] \"Loading\"", log);
		Assert.Contains("\nMainMenu [RectTransform, ScrollPanelsController]", log);
		Assert.Matches(new Regex(@"\nCard_1 \[.*Match3GameManager"), log.Substring(log.LastIndexOf("\nStandaloneGUI [")));
		Assert.Contains("\n  Hud [RectTransform]\n", log);
	}

	// Math Race with its tutorial done: nobody picks, so the fuel runs dry and the win screen shows the distance as the score; its play
	// button (640 129 in this product's layout) plays the card again.
	[Fact]
	public void WinScreenShowsTheScoresThenPlaysAgain()
	{
		string data = PlayerRun.NewDataFolder();
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"standaloneTutorial\":\"s:Off\"}");
		string log = PlayerRun.Run(Play + "dump\nframes 1500\ndump\ntap 640 129\nframes 100\ndump\n", "StandAloneMathRace", data);
		string[] dumps = log.Split("\nResolutionManager [");

		Assert.Contains("  car1 [", dumps[1]);
		Assert.Matches("task_foreground \\[[^\\n]*\\] \"[0-9]+\"", dumps[1]);
		Assert.Matches("\n  WinViewer \\[[^\\n]*\\n[^\\n]*\\n[^\\n]*\\n    CurrentScore \\[[^\\n]*\\] \"([1-9][0-9]*)\"\\n.*\\n    HighScore \\[[^\\n]*\\] \"\\1\"", dumps[2]);
		Assert.Contains("NewImage [RectTransform, Image, ImageSettingComponent]\n", dumps[2]);
		Assert.Contains("\n  WinViewer (inactive)", dumps[3]);
		Assert.Contains("\nCard_1 [", dumps[3]);
	}

	[Fact]
	public void PauseResumesRestartsAndExitsToTheMenu()
	{
		string log = PlayerRun.Run(Play + "tap 60 660\nframes 40\ndump\ntap 640 500\nframes 20\ndump\ntap 60 660\nframes 40\ntap 640 300\nframes 30\n"
			+ "tap 60 660\nframes 40\ntap 640 400\nframes 60\ndump\n", "StandAloneMathRace");
		string[] dumps = log.Split("\nResolutionManager [");

		Assert.Contains("\n  PausePanel [RectTransform, StandalonePauseLevel, Image]\n", dumps[1]);
		Assert.Contains("\n  Hud [RectTransform]\n", dumps[2]);
		Assert.Contains("\nMainMenu [RectTransform, ScrollPanelsController]", dumps[3]);
		Assert.DoesNotContain("LevelLogic", dumps[3]);
	}

	[Fact]
	public void MenuSettingsAndTheParentGateBeforeTheStoreLink()
	{
		string data = PlayerRun.NewDataFolder();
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
