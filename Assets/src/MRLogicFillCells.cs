/*
 * Runs one refill pass as a queued action: empty cells pull a gem down from above, straight or
 * diagonally, and empty top-row cells get a new gem. If any empty cell was seen, a GUI fill effect
 * is queued; otherwise a new task is generated.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRLogicFillCells : Match3IAction {

	private MRGameManager gameManager;
	private MRLogic logic;
	private bool isDone;
	private bool started;
	private bool refilled;
	
	public MRLogicFillCells() {
	}


	private bool CheckGemToMove(MRLogicCell emptyCell, MRLogicCell replaceCell) {

		if (replaceCell == null) {
			return false;
		}
		var gemToMove = replaceCell.GetGem();
		if (gemToMove == null) {
			return false;
		}
		// A gem with BlockCounter above zero stays put. A move updates both cells and the gem's
		// link back to its cell.
		if (gemToMove != null && gemToMove.BlockCounter <= 0) {
			emptyCell.SetGem(gemToMove);
			gemToMove.Cell = emptyCell;
			replaceCell.SetGem(null);
			return true;
		}
		return false;
	}

	// Find gem in fall path:
	// topNeighb, topLeftNeigh, topRightNeigh
	private bool GetGemToMoveDown(MRLogicCell cell) {
		
		var topNeighb = cell.GetTopNeighbour();
		if (CheckGemToMove(cell, topNeighb)) {
			return true;
		}
		// Diagonal pulls are tried only when the cell straight above holds a blocked gem; an empty
		// cell above ends the search. The caller skips row 0, so a top neighbour exists here.
		if (topNeighb.GetGem() == null) {
			return false;
		}

		var top = cell.GetTopLeftNeighbour();
		
		if (CheckGemToMove(cell, top)) {
			return true;
		}
		
		top = cell.GetTopRightNeighbour();
		return CheckGemToMove(cell, top);
	}
	
	
	public void OnStart() {
		gameManager = MRGameManager.Instance;
		logic = gameManager.logic;
		List<MRLogicCell> cells = logic.gameField.GetCells();
		int cols = logic.gameField.Cols();
		int lastRowIndex = cells.Count - 1;
		
		// Walks the bottom row (the last cols indexes) and climbs each column, so a hole left by a
		// pulled gem is visited next. For example, a hole at row 3 shifts rows 2, 1 and 0 down by
		// one, and row 0 gets a new gem.
		for (int i = lastRowIndex; i > lastRowIndex - cols; i--) {
			for (MRLogicCell currentCell = cells[i]; currentCell != null; currentCell = currentCell.GetTopNeighbour()) {
				MRLogicGem gem = currentCell.GetGem();
				if (gem == null) {
					refilled = true;
					if (currentCell.GetRow() == 0) {
						MRLogicGem newGem = logic.gameField.GenerateGem();
						currentCell.SetGem(newGem);
						newGem.Cell = currentCell;
					}
					else {
						GetGemToMoveDown(currentCell);
					}
				}
			}
		}
	}

	public void Update() {
		if (!started) {
			OnStart();
			started = true;
		}
		OnFinish();
	}
	
	public bool IsDone() {
		return isDone;
	}
	
	public void OnFinish() {
		if (refilled) {
			gameManager.EnqueueEffect(new MRGUIFillCells());
		}
		else {
			gameManager.EnqueueAction(new MRLogicGenerateTask(gameManager));
		}
		isDone = true;
	}
}
