/*
 * Keeps the current score and a persisted best score. Reading HighScore has side effects: it loads
 * the saved value, raises HighScoreChanged when none is saved, and saves and announces a new
 * record whenever Scores exceeds it.
 */
using System;
using UnityEngine;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class OutputMediator : IOutputMediator
    {
        private const string HIGH_SCORE_KEY = "highscore";

        public event Action HighScoreChanged = () => { };

        public int Scores { get; set; }

        public int HighScore
        {
            get
            {
                if (PlayerPrefs.HasKey(HIGH_SCORE_KEY))
                {
                    highScore = PlayerPrefs.GetInt(HIGH_SCORE_KEY);
                }
                else
                {
                    HighScoreChanged.InvokeSelf();
                }

                // Example: saved 50 and Scores 70 give highScore 70, write 70 to PlayerPrefs,
                // raise the event and return 70; with Scores 40 it returns 50 unchanged.
                if (Scores > highScore)
                {
                    highScore = Scores;
                    PlayerPrefs.SetInt(HIGH_SCORE_KEY, highScore);
                    HighScoreChanged.InvokeSelf();
                }

                return highScore;
            }
        }
        
        private int highScore;
    }
}
