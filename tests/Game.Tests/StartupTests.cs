using System.IO;
using Xunit;

// The program's start as a person runs it: the Player on a data folder, the first launch, then later launches.
public class StartupTests
{
	// A first launch on a new data folder; answers the folder.
	private static string Installed(out string log)
	{
		string data = PlayerRun.NewDataFolder();
		log = PlayerRun.Run("frames 60\ndump\n", data: data);
		return data;
	}

	[Fact]
	public void AProductThatIsNoApplicationStrategyIsRefused()
	{
		Assert.Equal(2, Host.Program.Main(new[] { "--app", "NoSuchApp" }));
	}

	[Fact]
	public void FirstLaunchPlaysTheIntroUnpacksTheOfflineDataAndOpensTheFirstLevel()
	{
		string data = Installed(out string log);

		Assert.Contains("AndroidVideoPlayer: intro.mp4 Intro_main_En.mp3", log);
		Assert.True(File.Exists(Path.Combine(data, "Data", "jsons", "course_en.json")));
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
		Assert.Contains("IsOfflineDataInitialized", prefs);
		Assert.Contains("FirstLevelStarted", prefs);
		Assert.Contains("\nLevelLogic [", log);
	}

	[Fact]
	public void RegularLaunchTakesTheServerDispatchAndEndsOnTheMap()
	{
		string data = Installed(out _);
		string log = PlayerRun.Run("frames 120\ndump\n", data: data, extraArgs: "--server");

		Assert.Contains("[Server] POST /dispatch/start?locale=en", log);
		Assert.Contains("Flurry: start WorldMap", log);
		Assert.Contains("\nCourse tens-ones-en [", log);
		foreach (string level in new[] { "101", "102", "103" })
			Assert.Contains("    level_" + level + " [", log);
		Assert.DoesNotContain("\nSceneLoader [", log);
	}

	// Settings, language Ru, the parent gate held on 4: the Russian course. Its banner links to De, which has no
	// offline dispatch and no server: the code falls back to English.
	[Fact]
	public void LanguageSwitchThroughTheGateLoadsTheNewCourseAndAMissingOneFallsBackToEnglish()
	{
		string data = Installed(out _);
		string log = PlayerRun.Run("frames 120\ntap 60 660\nframes 5\ntap 640 360\nframes 5\ntap 816 577\nframes 5\ndrag 640 280 640 280\nframes 150\ndump\n"
			+ "click Course tens-ones-ru/chapter_1/MapMedia level_states/SWFAnimation\nframes 150\ndump\n", data: data);

		Assert.Contains("Flurry: end SecureAlert {state=Accepted, source=locale switch", log);
		int ru = log.IndexOf("\nCourse tens-ones-ru [");
		Assert.True(ru > 0, log);
		Assert.Contains("No internet and offline for choosen localization. Loading english", log.Substring(ru));
		Assert.Contains("\nCourse tens-ones-en [", log.Substring(ru));
		Assert.Contains("\"CurrentLanguage\":\"i:1\"", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
	}

	[Fact]
	public void ParentGateHeldOnAWrongNumberKeepsTheLanguage()
	{
		string data = Installed(out _);
		string log = PlayerRun.Run("frames 120\ntap 60 660\nframes 5\ntap 640 360\nframes 5\ntap 816 577\nframes 5\ndrag 640 360 640 360\nframes 150\ndump\n", data: data);

		Assert.Contains("\nCourse tens-ones-en [", log);
		Assert.DoesNotContain("LocaleSwitch", log);
		Assert.Contains("\n    ParentGate [", log);
	}
}
