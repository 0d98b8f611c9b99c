/*
 * Refills the board after removals. It walks each column from the bottom cell upward, pulling a
 * gem down into every empty cell and creating new gems in the top row. If anything was empty it
 * queues the fill effect; otherwise it queues a move check with effectNeeded true.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3LogicFillCells : Match3IAction {
    private Match3GameManager gameManager;
    private Match3Logic logic;

    private bool isDone;

    private bool started = false;
    private bool refilled = false;

    public Match3LogicFillCells() {
    }

    /// <summary>
    /// Gems with a positive BlockCounter are pinned. A move updates both the cell and the gem links
    /// and empties the source cell.
    /// </summary>
    private bool CheckGemToMove(Match3CellLogic emptyCell, Match3CellLogic replaceCell) {
        if (replaceCell == null || replaceCell.GetGem() == null) {
            return false;
        }
        Match3GemLogic gemToMove = replaceCell.GetGem();
        if(gemToMove != null && gemToMove.BlockCounter <= 0) {
            emptyCell.SetGem(gemToMove);
            gemToMove.Cell = emptyCell;
            replaceCell.SetGem(null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The top neighbour is tried first. Diagonals are tried only when the top cell still holds a
    /// gem that couldn't move because it is pinned; an empty top cell means nothing is pulled.
    /// </summary>
    private bool GetGemToMoveDown(Match3CellLogic cell) {
        Match3CellLogic n = cell.GetTopNeighbour();
        if (CheckGemToMove(cell, n)) {
            return true;
        }
        if(n.GetGem() == null) {
            return false;
        }
        Match3CellLogic tl = cell.GetTopLeftNeighbour();
        if (CheckGemToMove(cell, tl)) {
            return true;
        }

        Match3CellLogic tr = cell.GetTopRightNeighbour();
        return CheckGemToMove(cell, tr);
    }

    public void OnStart() {
        gameManager = Match3GameManager.Instance;
        logic = Match3Logic.Instance;

        List<Match3CellLogic> cells = logic.gameField.GetCells();
        int cols = logic.gameField.Cols();
        int lastIndex = cells.Count - 1;
        // Because cells are row-major, the last cols indices are the bottom row; columns are
        // walked right to left.
        for (int n = lastIndex; n > lastIndex - cols; n--) {
            for(Match3CellLogic cell = cells[n]; cell != null; cell = cell.GetTopNeighbour()) {
                Match3GemLogic gem = cell.GetGem();
                if (gem == null) {
                    refilled = true;
                    if (cell.GetRow() == 0) {
                        Match3GemLogic newGem = logic.gameField.GenerateGem();
                        cell.SetGem(newGem);
                        newGem.Cell = cell;
                    } else {
                        // Pulling leaves the source empty, and the upward walk then refills it, so
                        // a gap in one column moves up to row 0 and is filled in one pass. A hole
                        // left by a top-right diagonal pull lies in a column already walked and
                        // stays empty in this pass.
                        GetGemToMoveDown(cell);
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
            gameManager.EnqueueEffect(new Match3GUIFillCells());
        } else {
            gameManager.EnqueueAction(new Match3LogicCheckMoves(true));
        }
        isDone = true;
    }
}
