/*
 * Plays the space shapes level through MiniGameLevel. NextInReach runs frames until a new asteroid
 * that has not collided has its bottom edge at or below the line's top border. ShootRight taps the
 * button whose shape matches the current asteroid, and also its colour unless all colours are
 * available, doing nothing when no asteroid is in reach or no button matches. The tests check that
 * right shots end the card with a score, that the tutorial hand shows and then turns off, and that
 * a wrong shape leaves the asteroid intact while the next right shot still scores.
 */
using System.Linq;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SpaceTests
{
	// Runs frames until a new asteroid is past the line and the buttons take taps again.
	private static SpaceShooterAsteroid NextInReach(SpaceShooterLogic logic, SpaceShooterAsteroid previous)
	{
		// The frame advances after each check, so up to 5000 frames are tried before null is
		// returned.
		for (int i = 0; i < 5000; i++, EngineHost.Frame())
		{
			SpaceShooterAsteroid asteroid = logic.asteroidsController.currentWave?.CurrentAsteroid;
			if (asteroid != null && asteroid != previous && !asteroid.Collided && asteroid.Wrapper.ContentRect.yMin <= logic.line.TopBorder) return asteroid;
		}
		return null;
	}

	// Taps the button of the lowest asteroid's shape (and colour) once it is past the line.
	private static void ShootRight(SpaceShooterLogic logic)
	{
		SpaceShooterAsteroid asteroid = logic.asteroidsController.currentWave?.CurrentAsteroid;
		if (asteroid == null || asteroid.Collided || asteroid.Wrapper.ContentRect.yMin > logic.line.TopBorder) return;
		// Colour only has to match when not all colours are available.
		SpaceShooterButton button = logic.buttonsController.Buttons.FirstOrDefault(b => b.ShapeIndex == asteroid.shapeIndex
			&& (logic.asteroidsController.allColorsAvailable || b.ColorIndex == asteroid.colorIndex));
		if (button == null) return;
		Vector3 at = MiniGameLevel.ToScreen(button.transform.position);
		EngineHost.Tap(at.x, at.y);
	}

	[Fact]
	public void RightShotsScoreAndTheLevelsEndTheCard()
	{
		MiniGameLevel.Start("StandAloneSpaceShapes", false);
		SpaceShooterLogic logic = Object.FindObjectOfType<SpaceShooterLogic>();
		// Tries a shot every tenth frame, for up to 20000 frames or until the final screen.
		for (int i = 0; i < 20000 && LevelLogic.Instance.LevelState != LevelState.FinalScreen; i++)
		{
			if (i % 10 == 0) ShootRight(logic);
			EngineHost.Frame();
		}
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.Equal(LevelState.FinalScreen, LevelLogic.Instance.LevelState);
		Assert.True(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores > 0);
	}

	[Fact]
	public void TutorialHandGuidesTwoShotsThenTurnsOff()
	{
		MiniGameLevel.Start("StandAloneSpaceShapes", true);
		SpaceShooterLogic logic = Object.FindObjectOfType<SpaceShooterLogic>();
		GameObject hand = logic.transform.Find("tutorial").gameObject;
		bool shown = false;
		for (int i = 0; i < 5000 && logic.IsTutorialOn; i++)
		{
			// Records whether the tutorial hand was active on any frame while the tutorial was on.
			shown |= hand.activeSelf;
			if (i % 10 == 0) ShootRight(logic);
			EngineHost.Frame();
		}
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.True(shown);
		Assert.False(logic.IsTutorialOn);
	}

	[Fact]
	public void WrongShapeRicochetsAndRestartsTheStreak()
	{
		MiniGameLevel.Start("StandAloneSpaceShapes", false);
		SpaceShooterLogic logic = Object.FindObjectOfType<SpaceShooterLogic>();
		SpaceShooterAsteroid first = NextInReach(logic, null);
		ShootRight(logic);
		SpaceShooterAsteroid second = NextInReach(logic, first);
		// One right shot scores 10.
		Assert.Equal(10, logic.scoreController.CurrentScore);
		// Any button with a shape other than the asteroid's shape is a wrong shot.
		Vector3 wrong = MiniGameLevel.ToScreen(logic.buttonsController.Buttons.First(b => b.ShapeIndex != second.shapeIndex).transform.position);
		EngineHost.Tap(wrong.x, wrong.y);
		EngineHost.Frames(90);
		// The wrong shot must leave the asteroid uncollided, so it can still be hit.
		Assert.False(second.Collided);
		ShootRight(logic);
		EngineHost.Frames(90);
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		// The right shot after the miss adds 10 again, making 20.
		Assert.Equal(20, logic.scoreController.CurrentScore);
	}
}
