using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The kindergarten product's mini-games, played from the Player's first launch of the product, which opens the
/// first level of its sample course (Assets/math-kindergarten/StreamingAssets): a Pairs card, template 536,
/// then a Runner card, template 759.
/// </summary>
public class KindergartenTests
{
	// Tiles of the 4x3 field in screen pixels (column x, row y); the tutorial's two tiles sit at (715,360) and (575,360).
	private static readonly int[] TileX = { 855, 715, 575, 435 };
	private static readonly int[] TileY = { 500, 360, 220 };

	// The two tutorial taps, then every pair of tiles: the values are random, and open tiles are compared two by two.
	private static List<string> PairsScript()
	{
		var lines = new List<string> { "frames 60", "tap 715 360", "frames 30", "tap 575 360", "frames 90" };
		var tiles = TileX.SelectMany(x => TileY.Select(y => x + " " + y)).ToList();
		for (int pass = 0; pass < 2; pass++) // a tap while a pair still closes is lost: the second pass takes what the first missed
			for (int i = 0; i < tiles.Count; i++)
				for (int j = i + 1; j < tiles.Count; j++)
					lines.AddRange(new[] { "tap " + tiles[i], "frames 14", "tap " + tiles[j], "frames 30" });
		lines.Add("frames 200");
		return lines;
	}

	[Fact]
	public void PairsTutorialThenAllPairsSucceed()
	{
		string log = PlayerRun.Run(string.Join("\n", PairsScript()), "WeldanoKindergarten");
		Assert.Contains("end Card {courseId=kg, levelId=kg1, id=pairs, exitFlag=done, success=True", log);
		Assert.Contains("start Card {courseId=kg, levelId=kg1, id=runner", log);
		Assert.DoesNotContain("[Exception]", log);
	}

	[Fact]
	public void RunnerJumpsUntilTwelveItemsEndTheCard()
	{
		var script = PairsScript();
		for (int i = 0; i < 45; i++) script.AddRange(new[] { "tap 680 330", "frames 240" });
		string log = PlayerRun.Run(string.Join("\n", script), "WeldanoKindergarten");
		// The runner's score counts against its card's points (100, as RunnerLogic reports it): the items come at random, and these
		// blind jumps never catch enough of them for the level's 3 stars.
		Assert.Contains("end Card {courseId=kg, levelId=kg1, id=runner", log);
		Assert.Contains("end Level {courseId=kg, id=kg1, stars=", log);
		Assert.DoesNotContain("end Level {courseId=kg, id=kg1, stars=3", log);
		Assert.DoesNotContain("[Exception]", log);
	}
}
