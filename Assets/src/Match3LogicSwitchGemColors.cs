using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives every non-toy gem a new random color from the field's normalized color chances, leaving
/// its value and position unchanged. Gems of color -1 get a drawn color as well. A
/// Match3LogicCheckMoves with guiSwitch set is then queued through EnqueueEffect, so the board is
/// checked again.
/// </summary>
public class Match3LogicSwitchGemColors : Match3IAction {
    private Match3GameManager gameManager;
    private Match3Logic logic;

    private bool isDone;

    private bool started = false;

    public Match3LogicSwitchGemColors() {
    }

    public void OnStart() {
        started = true;

        gameManager = Match3GameManager.Instance;
        logic = Match3Logic.Instance;
        Match3GameFieldLogic field = logic.gameField;

        List<Match3CellLogic> cells = field.GetCells();
        for(int i = 0; i < cells.Count; i++) {
            Match3GemLogic gem = cells[i].GetGem();
            if (gem != null && gem.Type != "toy") {
                gem.Color = field.GenerateRandomColor();
            }
        }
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
        act.guiSwitch = true;
        gameManager.EnqueueEffect(act);
    }
}
