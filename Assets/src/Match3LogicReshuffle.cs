/*
 * Shuffles gems when no move exists but enough colored gems do. Every non-toy cell goes into a
 * list, and random pairs are drawn from it without replacement and their gems swapped, so the toy
 * stays in place. Afterwards a Match3LogicCheckMoves with guiReshuffle set is queued, so the
 * result is tested and the shuffle effect shown once a move exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3LogicReshuffle : Match3IAction {
    private bool isDone;

    private bool started = false;

    private Match3GameManager gameManager;
    private Match3Logic logic;

    private List<Match3CellLogic> switchList;
	public Match3LogicReshuffle() {
	}

    private void SetUpSwitchList() {
        switchList = new List<Match3CellLogic>();
        var cells = logic.gameField.GetCells();

        for (int i = 0; i < cells.Count; i++) {
            Match3CellLogic cell = cells[i];
            // Every cell must hold a gem here.
            if (cell.GetGem().Type != "toy") {
                switchList.Add(cell);
            }
        }
    }

    private void SwitchCells(Match3CellLogic cell1, Match3CellLogic cell2) {
        Match3GemLogic gem1 = cell1.GetGem();
        Match3GemLogic gem2 = cell2.GetGem();
        
        cell1.SetGem(gem2);
        cell2.SetGem(gem1);
        
        // Both directions of the link are swapped so cell and gem stay consistent.
        gem1.Cell = cell2;
        gem2.Cell = cell1;
    }

    private Match3CellLogic GetRandomCell() {
        int randIndex = UnityEngine.Random.Range(0, switchList.Count);
        Match3CellLogic newCell = switchList[randIndex];
        switchList.RemoveAt(randIndex);
        return newCell;
    }

    private void PerformGemsSwitch() {
        // With an odd count one cell is left unswapped; for example, 35 cells give 17 swaps.
        while(switchList.Count > 1) {
            Match3CellLogic cell1 = GetRandomCell();
            Match3CellLogic cell2 = GetRandomCell();
            SwitchCells(cell1, cell2);
        }    
    }

    public void OnStart() {
        started = true;
        gameManager = Match3GameManager.Instance;
        logic = Match3Logic.Instance;

        SetUpSwitchList();
        PerformGemsSwitch();
    }

    public void Update() {
        if (!started) {
            OnStart();
        }
        OnFinish();
    }

    public bool IsDone() {
        return isDone;
    }

    public void OnFinish() {
        isDone = true;

        var act = new Match3LogicCheckMoves(false);
        act.guiReshuffle = true;
        gameManager.EnqueueAction(act);
    }
}
