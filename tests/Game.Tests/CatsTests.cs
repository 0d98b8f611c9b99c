/*
 * Runs World of Cats as Player scripts through PlayerRun.Run and checks the log that comes back.
 * Scripts are lines of "frames n", "click path", "tap x y" and "dump". Every dump begins with a
 * line starting "ResolutionManager ", so splitting on it leaves the text before the first dump at
 * index 0 and puts dump n at index n, along with the log written after it. The tests check that
 * the story reveals its fact, that the pause and sound controls and the home button work, and that
 * a replayed level shows its fact at once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// World of Cats from the Player's first launch of the product (--app StandAloneWorldOfCats), which unpacks its sample
/// course (Assets/world-of-cats/StreamingAssets): two levels of one story card each (template 890).
/// </summary>
public class CatsTests
{
	/// <summary>
	/// Waits 120 frames for the map, clicks the first level's icon, then allows 60 frames for the
	/// level to load.
	/// </summary>
	private const string OpenLevel1 = "frames 120\nclick Chapter1/Level1\nframes 60\n";

	// Two story taps, the photo's start, then the tap that plays its final state.
	private static readonly string Story = string.Concat(Enumerable.Repeat("tap 680 330\nframes 40\n", 6));

	private static string Run(string script)
	{
		return PlayerRun.Run(script, "StandAloneWorldOfCats");
	}

	[Fact]
	public void StoryTapsShowPhotoFactAndTaskShown()
	{
		string log = Run(OpenLevel1 + "dump\n" + Story + "dump\n");
		// dumps[1] is taken before the story taps and dumps[2] after them.
		string[] dumps = Regex.Split(log, "(?m)^ResolutionManager ");
		Assert.DoesNotContain("FactText", dumps[1]);
		Assert.Contains("NextButton (inactive)", dumps[1]);
		Assert.Contains("FactText [Transform, MeshRenderer, TextMesh] \"Cats sleep\\nsixteen hours a day.\"", dumps[2]);
		// An active NextButton at this depth carries no "(inactive)" mark, so its component list
		// follows its name directly.
		Assert.Matches("(?m)^    NextButton \\[", dumps[2]);
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void MapOpensLevelAndGuiPausesTogglesAndGoesHome()
	{
		// The first dump is taken while paused. Play, sound off, pause and home then lead back to
		// the map for the second dump.
		string log = Run(OpenLevel1 + "click WOCGUI/LevelGUI/PauseButton\nframes 5\ndump\nclick WOCGUI/LevelGUI/PausePanel/PlayButton\n"
			+ "click WOCGUI/LevelGUI/SoundButton\nframes 5\nclick WOCGUI/LevelGUI/PauseButton\nclick WOCGUI/LevelGUI/PausePanel/HomeButton\nframes 60\ndump\n");
		string[] dumps = Regex.Split(log, "(?m)^ResolutionManager ");
		Assert.Contains("Card_cat1 [", dumps[1]);
		Assert.Contains("PausePanel [RectTransform]", dumps[1]);
		Assert.Contains("Main Camera [Transform, Camera, BlurOptimized]", dumps[1]);
		Assert.Contains("Chapter1 [Transform, WOCLevelIconsHolder]", dumps[2]);
		Assert.DoesNotContain("Card_cat1", dumps[2]);
		Assert.Contains("\"Sound OFF\"", dumps[2]);
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void CompletedLevelShowsItsFactAtOnce()
	{
		string log = Run(OpenLevel1 + Story + "click WOCGUI/LevelGUI/NextButton\nframes 60\nclick Chapter1/Level1\nframes 60\ndump\n");
		// The replay's single dump, taken after the level was completed and opened again.
		string level = Regex.Split(log, "(?m)^ResolutionManager ")[1];
		Assert.Contains("FactText [Transform, MeshRenderer, TextMesh]", level);
		Assert.DoesNotContain("TapText", level);
		Assert.DoesNotContain("photoEntity", level);
	}
}
