using System;
using System.Collections.Generic;
using System.IO;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class BikeTests
{
	// Opens the product's sample level in-process as the only level of the course, on a portrait phone screen as these
	// products run, in scene StandaloneLevel beside the product's StandaloneGUI.
	internal static void Open(string product, bool tutorial)
	{
		MiniGameLevel.Start(product, tutorial, new Vector2(640, 1136), "StandaloneLevel", "StandaloneGUI");
	}

	private static readonly HashSet<BikePlayerStateMachine.States> seen = new HashSet<BikePlayerStateMachine.States>();

	private static BikePlayerStateMachine.States State { get { return BikePlayerStateMachine.Instance.CurrentState; } }

	private static float Km { get { return BikeFuelManager.Instance.KM; } }

	// The log's errors but the product's strings that the localization file lacks ("Odd", "Collect odd numbers" ...).
	internal static List<string> Faults { get { return MiniGameLevel.Errors.FindAll(e => !e.StartsWith("[Error] Localization")); } }

	// Runs frames (at most max) until the condition holds, noting the bike states it passes through.
	private static void Ride(int max, Func<bool> until = null)
	{
		for (int f = 0; f < max && (until == null || !until()); f++)
		{
			EngineHost.Frame();
			if (BikePlayerStateMachine.Instance) seen.Add(State);
		}
	}

	[Fact]
	public void NumbersOilJumpsAndSandChangeTheRideAndAnEmptyTankFailsTheCard()
	{
		Open("StandAloneBike", false);
		seen.Clear();
		List<string> answers = new List<string>();
		NotificationCenter.Instance.AddObserver(answers, n => answers.Add(n.GetArgs<NotificationArgsStandaloneEvent>().action), NotificationName.ON_STANDALONE_EVENT);
		Ride(700);
		Assert.Contains("right", answers);
		Assert.DoesNotContain("wrong", answers);
		Assert.Contains(BikePlayerStateMachine.States.Oil, seen);

		EngineHost.Drag(320, 200, 180, 200);
		Ride(6000, () => LevelLogic.Instance.LevelState != LevelState.CardPlaying);
		Assert.Contains("wrong", answers);
		Assert.Contains(BikePlayerStateMachine.States.Jump, seen);
		Assert.Contains(BikePlayerStateMachine.States.Sand, seen);
		Assert.Equal(LevelState.CardChanging, LevelLogic.Instance.LevelState);
		Assert.InRange(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores, (int)(Km * 1000) - 2, (int)(Km * 1000));
		Assert.Empty(Faults);
	}

	[Fact]
	public void LevelUpSpeedsTheRoad()
	{
		Open("StandAloneBike", false);
		Ride(5000, () => Km >= 5f);
		Assert.Equal("Level 1 complete!", BikeGUI.Instance.notificationText.text);
		// The new speed takes the road when the bike next comes back to idle.
		Assert.Equal(BikeSettings.ROAD_MOVEMENT_CONST, BikeRoadMovement.Instance.roadSpeed, 3);
		Ride(3000, () => State != BikePlayerStateMachine.States.Moving);
		Ride(3000, () => State == BikePlayerStateMachine.States.Moving);
		Assert.Equal(BikeSettings.ROAD_MOVEMENT_CONST + BikeSettings.SPEED_INCREASE, BikeRoadMovement.Instance.roadSpeed, 3);
	}

	[Fact]
	public void CrashStopsTheRoadThenTheBikeBlinksAndRidesOn()
	{
		Open("StandAloneBike", false);
		Ride(200);
		EngineHost.Drag(320, 200, 180, 200);
		Ride(1000, () => State == BikePlayerStateMachine.States.Fail);
		float km = Km;
		Ride((int)(BikeSettings.FAIL_TIME * 60) - 5);
		Assert.Equal(BikePlayerStateMachine.States.Fail, State);
		Assert.Equal(km, Km);
		BoxCollider2D bike = BikePlayerMovement.Instance.GetComponent<BoxCollider2D>();
		Ride(10);
		Assert.Equal(BikePlayerStateMachine.States.Afterfail, State);
		Assert.False(bike.enabled);
		Ride(300, () => State == BikePlayerStateMachine.States.Moving);
		Assert.True(bike.enabled);
		Assert.Equal(BikeSettings.ROAD_MOVEMENT_SPEED, BikeRoadMovement.Instance.roadSpeed);
	}

	[Fact]
	public void FiftyKilometresSucceedTheCard()
	{
		Open("StandAloneBike", false);
		Ride(100);
		float speed = BikeSettings.ROAD_MOVEMENT_SPEED;
		BikeFuelManager.Instance.AddKm(50f);
		// The end screen alone: no faster road and no level-complete notice.
		Assert.Equal(speed, BikeSettings.ROAD_MOVEMENT_SPEED);
		Assert.DoesNotContain("complete", BikeGUI.Instance.notificationText.text);
		Ride(300, () => LevelLogic.Instance.LevelState == LevelState.FinalScreen);
		Assert.Equal(LevelState.FinalScreen, LevelLogic.Instance.LevelState);
		Assert.Equal((int)(Km * 1000), StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores);
	}

	[Fact]
	public void TutorialHandHoldsTheRoadUntilTheBikeTurns()
	{
		// The tutorial's two moves: at each turn the hand holds the road until the bike turns its way, then the ride goes on;
		// the second move comes after a right number in the new lane, and a right number after it switches the tutorial off.
		Open("StandAloneBike", true);
		Ride(1000, () => BikeLogic.Instance.IsPaused);
		GameObject hand = GameObject.Find("tutorial_hand");
		float km = Km, x = hand.transform.position.x;
		Ride(30);
		Assert.Equal(km, Km);
		Assert.True(hand.transform.position.x < x);
		EngineHost.Drag(320, 200, 180, 200);
		Ride(60);
		Assert.Equal(BikePlayerMovement.PositionsOnRoad.Left, BikePlayerMovement.Instance.CurrentPositionOnRoad);
		Assert.False(hand.activeSelf);
		Assert.True(Km > km);
		Assert.True(StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);

		Ride(1000, () => hand.activeSelf);
		km = Km;
		Ride(30);
		Assert.Equal(km, Km);
		EngineHost.Drag(180, 200, 320, 200);
		Ride(30);
		Assert.Equal(BikePlayerMovement.PositionsOnRoad.Center, BikePlayerMovement.Instance.CurrentPositionOnRoad);
		Assert.True(hand.activeSelf);
		Assert.Equal(km, Km);
		EngineHost.Drag(180, 200, 320, 200);
		Ride(600, () => !StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);
		Ride(30);
		Assert.False(StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn);
		Assert.Equal(BikePlayerMovement.PositionsOnRoad.Right, BikePlayerMovement.Instance.CurrentPositionOnRoad);
		Assert.False(hand.activeSelf);
		Assert.True(Km > km);
		Assert.Empty(Faults);
	}
}
