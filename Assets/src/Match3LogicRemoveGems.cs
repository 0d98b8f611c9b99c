/*
 * Applies one hit to each gem in a matched chain. Pinned gems only lose a block count; others
 * leave their cell and the field's gem list, and removing the toy ends the level. It then finishes
 * any running gem state effect and queues the removal effect with the chain's per-cell scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3LogicRemoveGems : Match3IAction {
    private Match3GameManager gameManager;
    private Match3Logic logic;

    private List<Match3CellLogic> inputCells;

    private List<int> scores;

    private bool isDone;

	public Match3LogicRemoveGems(List<Match3CellLogic> inputCells, List<int> scores) {
        gameManager = Match3GameManager.Instance;
        logic = Match3Logic.Instance;

        this.inputCells = inputCells;
        this.scores = scores;
	}


    public void OnStart() {
    }

    public void Update() {
        List<Match3GemLogic> gems = logic.gameField.GetGems();
        for (int i = 0; i < inputCells.Count; i++) { 
            Match3CellLogic cell = inputCells[i];
            Match3GemLogic gem = cell.GetGem();
            // A toy with BlockCounter 2 survives two chains (2 to 1, then 1 to 0) and is removed
            // by the third.
            if(gem.BlockCounter > 0) {
                gem.BlockCounter--;
            }
            else {
                if (gem.Type == "toy") {
                    // At 0 the decrement always makes the counter negative, so this branch runs
                    // each time a toy is removed: the glow sound stops, the explosion plays and
                    // the level is marked complete.
                    gem.BlockCounter--;
                    if(gem.BlockCounter < 0) {
                        gameManager.soundPlayer.StopPlaying(Match3Settings.Sounds.ToyIdleGlow.ToString());
                        gameManager.soundPlayer.Play(Match3Settings.Sounds.ToyExplosion.ToString(), false, 0f, false);
                        gameManager.currentLevelCompleted = true;
                    }
                }
                cell.SetGem(null);
                if (gems.Contains(gem)) {
                    gems.Remove(gem);
                }
            }
         }
        OnFinish();
    }

    public bool IsDone() {
        return isDone;
    }

    public void OnFinish() {
        isDone = true;
        if(Match3GUIGemsChangeState.Instance != null) {
            Match3GUIGemsChangeState.Instance.ImmediateFinish();
        }

        gameManager.EnqueueEffect(new Match3GUIRemoveGems(inputCells, scores));
    }
}
