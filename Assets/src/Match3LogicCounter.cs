/*
 * Animates the displayed score toward the real one. IncScore raises targetScore and stores it in
 * the game manager at once. Update moves score up at counterSpeed per second, clamping at the
 * target; for example, 100 per second with a 0.02 s frame adds 2.
 */
using UnityEngine;


public class Match3LogicCounter {
    private Match3Settings settings;
    private Match3GameManager gameManager;

    public float score;
    public float targetScore;

    public Match3LogicCounter(Match3GameManager gameManager) {
        this.gameManager = gameManager;
        settings = gameManager.settings;
        score = gameManager.Scores;
        targetScore = score;
    }

    public void IncScore(int add) {
        targetScore += add;
        gameManager.Scores = (int)targetScore;
    }

    public void Update() {
        if (targetScore > score) {
            score += Time.deltaTime * settings.counterSpeed;
            if(score >= targetScore) {
                score = targetScore;
            }
            gameManager.guiCounter.targetScore = score;
        }
    }
}
