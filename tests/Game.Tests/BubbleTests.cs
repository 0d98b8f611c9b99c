using System.Linq;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BubbleTests
{
	private static int Scores { get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; } }

	// Pulls the ball in the sling down and lets it go; the ball flies the opposite way.
	private static void Shoot(float dx)
	{
		EngineHost.Drag(640, 244, 640 + dx, 150);
		EngineHost.Frames(120);
	}

	// Aims at a ball of the lowest row, one of the sling ball's colour when there is one.
	private static void ShootAtColour(BubbleNumberLogic logic)
	{
		int colour = logic.currentBall.color;
		Vector3 target = logic.fieldController.field.allCells.Where(c => c.ball != null)
			.OrderByDescending(c => c.row.number).ThenBy(c => c.ball.color == colour ? 0 : 1).First().position;
		Vector3 pull = logic.settings.aimPosition - (target - logic.settings.aimPosition).normalized * 100f;
		EngineHost.Drag(640, 244, 640 + pull.x, 360 + pull.y);
		EngineHost.Frames(120);
	}

	[Fact]
	public void ShotsFromTheSlingClearMatchesAndScoreUntilTheFieldOverflows()
	{
		BikeTests.Open("StandAloneBubblesShooter", false);
		BubbleNumberLogic logic = Object.FindObjectOfType<BubbleNumberLogic>();
		BubbleBall first = logic.currentBall;
		Shoot(0f);
		Assert.NotSame(first, logic.currentBall);
		Assert.NotNull(logic.currentBall);
		for (int shot = 0; shot < 30 && LevelLogic.Instance.LevelState == LevelState.CardPlaying; shot++)
			ShootAtColour(logic);
		Assert.Equal(LevelState.CardChanging, LevelLogic.Instance.LevelState);
		Assert.True(Scores > 0);
		Assert.Empty(BikeTests.Faults);
	}

	[Fact]
	public void TutorialGuidesTwoShotsThenTurnsOff()
	{
		BikeTests.Open("StandAloneBubblesShooter", true);
		GameObject tutorial = GameObject.Find("tutorial");
		Shoot(0f);
		Shoot(0f);
		Assert.False(StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);
		Assert.False(tutorial);
		Assert.Empty(BikeTests.Faults);
	}
}
