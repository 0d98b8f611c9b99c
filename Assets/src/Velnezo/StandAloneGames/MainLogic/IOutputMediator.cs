/*
 * A score holder with settable scores, a read-only high score and a change event.
 */
using System;

namespace Velnezo.StandAloneGames.MainLogic
{
    public interface IOutputMediator
    {
        event Action HighScoreChanged;

		int Scores { get; set; }
        int HighScore { get; }
    }
}
