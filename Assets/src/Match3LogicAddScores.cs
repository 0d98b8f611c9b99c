/*
 * Scores one matched chain of cells and adds the total to the counter. It then queues
 * Match3LogicRemoveGems with the same cells and the per-cell scores in chain order. Every input
 * cell must hold a gem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3LogicAddScores : Match3IAction {
    private Match3Settings settings;
    private Match3GameManager gameManager;

    private List<Match3CellLogic> inputCells;
    private List<int> scores;
    private bool isDone;
    public bool started = false;

    public Match3LogicAddScores(List<Match3CellLogic> inputCells) {
        gameManager = Match3GameManager.Instance;
        settings = gameManager.settings;

        scores = new List<int>();
        this.inputCells = inputCells;
    }

    public void OnStart() {
        started = true;
        int toyCoef = 1;
        int score = 0;
        for (int i = 0; i < inputCells.Count; i++) {
            Match3CellLogic cell = inputCells[i];
            Match3GemLogic gem = cell.GetGem();
            // Later cells in the chain are worth more: with scoresAdd 10, three cells give 10, 20
            // and 30.
            int add = settings.scoresAdd * (i + 1);
            if (gem.Type == "toy") {
                // Each toy in the chain multiplies the whole chain's score by toyCoef. A toy still
                // needing more than one hit adds nothing itself.
                toyCoef *= settings.toyCoef;
                if(gem.BlockCounter > 1) {
                    add = 0;
                }
                else {
                    score += add;
                }
            }
            else {
                score += add;
            }
            scores.Add(add);
        }

        // Example: 10, 20, 30 with toyCoef 2 become 20, 40, 60, and the counter receives the total
        // of 120.
        if (toyCoef != 1) {
            for (int i = 0; i < scores.Count; i++) {
                scores[i] *= toyCoef;
            }
            score *= toyCoef;
        }

        gameManager.logicCounter.IncScore(score);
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

        gameManager.EnqueueAction(new Match3LogicRemoveGems(inputCells, scores));
    }
}
