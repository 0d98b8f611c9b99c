/*
 * Plays the bubble shooter product in-process, opened through BikeTests.Open, and drives it with
 * drags measured from the sling's world position. Shoot turns that position into screen pixels,
 * drags away from it by the pull offset and then runs 120 frames so the ball can fly and settle
 * before anything is checked. The three tests cover a whole game up to the win screen, the
 * two-shot tutorial, and a bonus ball loaded from a tapped plug. They reuse BikeTests.Faults, so
 * missing localization strings do not fail them.
 */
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
		// The logic is looked up again on every shot, so the sling position comes from whatever
		// level is loaded at that moment.
		Vector3 ball = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<BubbleNumberLogic>().settings.ballPosition);
		EngineHost.Drag(ball.x, ball.y, ball.x + pull.x, ball.y + pull.y);
		EngineHost.Frames(120);
	}

	[Fact]
	public void ShotsFromTheSlingStickToTheFieldUntilItOverflowsAndEndsTheLevel()
	{
		BikeTests.Open("StandAloneBubblesShooter", false);
		BubbleNumberLogic logic = Object.FindObjectOfType<BubbleNumberLogic>();
		BubbleBall first = logic.currentBall;
		Shoot(new Vector3(0f, -100f));
		Assert.NotSame(first, logic.currentBall);
		Assert.NotNull(logic.currentBall);
		// Pulls go straight down, with x offsets of -60, -30, 0, 30 and 60 repeating every five
		// shots, so the balls spread over the field. The loop stops after 60 shots or as soon as
		// the card leaves CardPlaying.
		for (int shot = 0; shot < 60 && LevelLogic.Instance.LevelState == LevelState.CardPlaying; shot++)
			Shoot(new Vector3((shot % 5 - 2) * 30f, -100f));
		Assert.Equal(LevelState.CardChanging, LevelLogic.Instance.LevelState);
		// Allows 130 frames for the card change to reach the final screen.
		EngineHost.Frames(130);
		// The game is over: the level ends and the win screen shows the score.
		Assert.Equal(LevelState.FinalScreen, LevelLogic.Instance.LevelState);
		Assert.NotNull(GameObject.Find("WinViewer"));
		Assert.Empty(BikeTests.Faults);
	}

	[Fact]
	public void TutorialGuidesTwoMatchingShotsThenTurnsOff()
	{
		BikeTests.Open("StandAloneBubblesShooter", true);
		GameObject tutorial = GameObject.Find("tutorial");
		Shoot(new Vector3(0f, -100f));
		Assert.True(Scores > 0);
		Shoot(new Vector3(0f, -100f));
		Assert.False(StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);
		// Unity's bool conversion is false once the tutorial object has been destroyed.
		Assert.False(tutorial);
		Assert.Empty(BikeTests.Faults);
	}

	[Fact]
	public void ATappedBonusPlugLoadsThePepperThatClearsAColumn()
	{
		BikeTests.Open("StandAloneBubblesShooter", false);
		BubbleNumberLogic logic = Object.FindObjectOfType<BubbleNumberLogic>();
		// The bonus goes into slot 0, which matches bonusPlugPositions[0] tapped below.
		logic.bonusController.AddBonus(0, logic.CreateBonus(Vector3.zero).gameObject);
		EngineHost.Frames(2);
		Vector3 plug = Camera.main.WorldToScreenPoint(logic.settings.bonusPlugPositions[0]);
		EngineHost.Tap(plug.x, plug.y);
		EngineHost.Frames(2);
		Assert.True(logic.currentBall.isBonus);
		int balls = logic.fieldController.field.allCells.FindAll(c => c.ball != null).Count;
		Shoot(new Vector3(0f, -100f));
		// The pepper must have removed at least four balls from the column.
		Assert.True(logic.fieldController.field.allCells.FindAll(c => c.ball != null).Count <= balls - 4);
		Assert.Empty(BikeTests.Faults);
	}
}
