using System.Linq;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BubbleTests
{
	private static int Scores { get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; } }

	// Pulls the ball in the sling down and lets it go; the ball flies the opposite way.
	private static void Shoot(Vector3 pull)
	{
		Vector3 ball = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<BubbleNumberLogic>().settings.ballPosition);
		EngineHost.Drag(ball.x, ball.y, ball.x + pull.x, ball.y + pull.y);
		EngineHost.Frames(120);
	}

	// Aims at a ball of the lowest row, one of the sling ball's colour when there is one.
	private static void ShootAtColour(BubbleNumberLogic logic)
	{
		int colour = logic.currentBall.color;
		Vector3 target = logic.fieldController.field.allCells.Where(c => c.ball != null)
			.OrderByDescending(c => c.row.number).ThenBy(c => c.ball.color == colour ? 0 : 1).First().position;
		Shoot(logic.settings.aimPosition - (target - logic.settings.aimPosition).normalized * 100f - logic.settings.ballPosition);
	}

	[Fact]
	public void ShotsFromTheSlingClearMatchesAndScoreUntilTheFieldOverflows()
	{
		BikeTests.Open("StandAloneBubblesShooter", false);
		BubbleNumberLogic logic = Object.FindObjectOfType<BubbleNumberLogic>();
		BubbleBall first = logic.currentBall;
		Shoot(new Vector3(0f, -100f));
		Assert.NotSame(first, logic.currentBall);
		Assert.NotNull(logic.currentBall);
		var dbg = new System.Text.StringBuilder();
		// Aimed shots until a match scores, then straight up until the balls reach the last row.
		for (int shot = 0; shot < 60 && LevelLogic.Instance.LevelState == LevelState.CardPlaying; shot++)
		{
			if (Scores == 0) ShootAtColour(logic); else Shoot(new Vector3(0f, -100f));
			dbg.AppendLine(shot + " score=" + Scores + " ball=" + (logic.currentBall != null) + " maxrow=" + logic.fieldController.field.allCells.Where(c => c.ball != null).Max(c => c.row.number) + " count=" + logic.fieldController.field.allCells.Count(c => c.ball != null));
		}
		System.IO.File.WriteAllText("/tmp/bb/bj.txt", dbg.ToString() + string.Join("\n", BikeTests.Errors));
		Assert.Equal(LevelState.CardChanging, LevelLogic.Instance.LevelState);
		Assert.True(Scores > 0);
		Assert.Empty(BikeTests.Faults);
	}

	[Fact]
	public void TutorialGuidesTwoShotsThenTurnsOff()
	{
		BikeTests.Open("StandAloneBubblesShooter", true);
		GameObject tutorial = GameObject.Find("tutorial");
		Shoot(new Vector3(0f, -100f));
		Shoot(new Vector3(0f, -100f));
		Assert.False(StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);
		Assert.False(tutorial);
		Assert.Empty(BikeTests.Faults);
	}
}
