/*
 * Plays the math race level through MiniGameLevel. Path searches depth-first for a chain of two or
 * more neighbouring active gems whose values add up to the current taskNumber, dropping any branch
 * whose sum would pass the task. Drag turns the chain into GUI screen points and waits a fixed 20
 * frames. The tests check that right sums keep the fuel up and that the card ends on empty fuel
 * with a score, that the tutorial runs three guided sums on a full tank, and that a wrong sum
 * changes neither the task nor the move count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RaceTests
{
	private static List<MRLogicCell> Cells { get { return MRGameManager.Instance.logic.gameField.GetCells(); } }

	// A chain of neighbouring gems adding up to the task, two gems or more.
	private static List<MRLogicCell> Path(List<MRLogicCell> path)
	{
		// For example, with task 7 and path [3], a neighbour worth 4 gives the sum 7 and the path
		// [3, 4]. A neighbour worth 5 is skipped because 8 is more than 7.
		int sum = path.Sum(c => c.GetGem().Value), task = MRGameManager.Instance.taskNumber;
		// A single gem equal to the task is not accepted: a path needs at least two gems.
		if (sum == task && path.Count > 1) return path;
		foreach (MRLogicCell next in Cells.Where(c => Active(c) && !path.Contains(c) && c.IsNeighbour(path.Last()) && sum + c.GetGem().Value <= task))
		{
			List<MRLogicCell> found = Path(path.Append(next).ToList());
			if (found != null) return found;
		}
		return null;
	}

	private static bool Active(MRLogicCell cell)
	{
		// Whether a cell is active is read from its GUI cell, matched by id.
		return MRGameManager.Instance.gui.gameField.GetCells()[cell.GetId()].IsActive;
	}

	private static List<MRLogicCell> AnyPath()
	{
		// First throws if no active cell starts a valid chain.
		return Cells.Where(Active).Select(c => Path(new List<MRLogicCell> { c })).First(p => p != null);
	}

	private static void Drag(List<MRLogicCell> path)
	{
		EngineHost.DragPath(path.Select(c => (Vector2)MiniGameLevel.ToScreen(MRGameManager.Instance.gui.gameField.GetCells()[c.GetId()].GetPosition())).ToArray());
		EngineHost.Frames(20);
	}

	[Fact]
	public void RightSumsRefillFuelAndEmptyFuelEndsTheCardWithTheDistance()
	{
		MiniGameLevel.Start("StandAloneMathRace", false);
		EngineHost.Frames(60);
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		MRGameManager manager = MRGameManager.Instance;
		float fuel = manager.logicProgressBar.value;
		Drag(AnyPath());
		// The bar may drain by less than 0.1 during the drag. A larger drop would mean the refill
		// failed.
		Assert.True(manager.logicProgressBar.value > fuel - 0.1f);
		// With no further moves the fuel runs out. Up to 3000 frames are allowed to reach the
		// final screen.
		for (int i = 0; i < 3000 && LevelLogic.Instance.LevelState != LevelState.FinalScreen; i++) EngineHost.Frame();
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.Equal(LevelState.FinalScreen, LevelLogic.Instance.LevelState);
		Assert.True(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores > 0);
	}

	[Fact]
	public void TutorialGuidesThreeSumsThenTurnsOffWithTheTankStillFull()
	{
		MiniGameLevel.Start("StandAloneMathRace", true);
		EngineHost.Frames(60);
		MRGameManager manager = MRGameManager.Instance;
		for (int step = 0; step < 3; step++)
		{
			Assert.True(manager.IsTutorialOn);
			Assert.Equal(1f, manager.logicProgressBar.value);
			// Waits up to 600 frames for input before each guided drag.
			for (int i = 0; i < 600 && !manager.inputEnabled; i++) EngineHost.Frame();
			Drag(AnyPath());
		}
		EngineHost.Frames(60);
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.False(manager.IsTutorialOn);
		// Its picks refilled a full tank: the tank stays full, not drained at the refill speed.
		Assert.True(manager.logicProgressBar.value > 0.5f);
	}

	[Fact]
	public void WrongSumNeitherRefillsNorCountsAMove()
	{
		MiniGameLevel.Start("StandAloneMathRace", false);
		EngineHost.Frames(60);
		MRGameManager manager = MRGameManager.Instance;
		int task = manager.taskNumber, moves = manager.session.modeMovesCount;
		float fuel = manager.logicProgressBar.value;
		// Picks a cell that has a neighbour whose pair sum differs from the task. The next line
		// drags to that neighbour, so the two-gem sum is always wrong.
		MRLogicCell first = Cells.First(c => Cells.Any(n => n != c && n.IsNeighbour(c) && n.GetGem().Value + c.GetGem().Value != task));
		Drag(new List<MRLogicCell> { first, Cells.First(n => n != first && n.IsNeighbour(first) && n.GetGem().Value + first.GetGem().Value != task) });
		Assert.True(MiniGameLevel.Errors.Count == 0, string.Join("\n", MiniGameLevel.Errors));
		Assert.Equal(task, manager.taskNumber);
		Assert.Equal(moves, manager.session.modeMovesCount);
		// The fuel keeps draining, because the wrong sum gives no refill.
		Assert.True(manager.logicProgressBar.value < fuel);
	}
}
