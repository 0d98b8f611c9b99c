/*
 * Runs the level cycle. Buttons are created, and when their tinting ends the level starts: buttons
 * unlock, the hero shows and asteroids rush. CompleteLevel either sends the rocket down or ends
 * the game. When the rocket signals it is off, the warp is finished and the next level's buttons
 * are built, which starts the cycle again.
 */
using UnityEngine;

public class SpaceLevelsController : BaseComponent
{
    private SpaceShooterLogic logic;

    private int currentLevel;
    private int currentScore;

    private bool levelEnded;

    public void Init (SpaceShooterLogic logic)
    {
        this.logic = logic;
    }

    /// <summary>
    /// Handlers are subscribed before CreateButtons, because CreateButtons starts the tinting whose
    /// end raises TintEnd.
    /// </summary>
    public void CreateFirstLevel ()
    {
        logic.buttonsController.TintEnd += OnTintEnd;
        logic.rocketController.RocketOff += OnRocketOff;

        logic.asteroidsController.Unlock += OnButtonsUnlock;

        logic.buttonsController.CreateButtons (currentLevel);
    }

    private void OnTintEnd ()
    {
        StartLevel ();

        OnButtonsUnlock ();
        logic.weldanoController.ShowWeldano ();
        logic.asteroidsController.BeginRush (currentLevel);
    }

    private void OnButtonsUnlock ()
    {
        // Once EndLevel has set the flag, or while the tutorial is on, unlock requests are ignored
        // so the buttons stay locked.
        if ( levelEnded || logic.IsTutorialOn ) {
            return;
        }

        logic.buttonsController.UnlockButtons ();
    }

    private void StartLevel ()
    {
        levelEnded = false;
    }

    public void EndLevel ()
    {
        levelEnded = true;
    }

    public void HideWeldano ()
    {
        logic.weldanoController.HideWeldano ();
    }

    public void CompleteLevel ()
    {
        currentLevel++;
        logic.buttonsController.RemoveButtons ();
        // Play continues only for levels below 6 and only if the score has risen since the last
        // completed level. Otherwise the game is paused and submitted as over.
        if ( (currentLevel < 6) && (logic.scoreController.CurrentScore > currentScore) ) {
            currentScore = logic.scoreController.CurrentScore;
            MoveRocket ();
        } else {
            logic.Paused = true;
            logic.SubmitGameOver ();
        }
    }

    /// <summary>
    /// Raised when the main rocket is gone. The warp is turned off before the next level's buttons
    /// are built.
    /// </summary>
    private void OnRocketOff ()
    {
        logic.rocketController.FinishMove ();
        logic.buttonsController.CreateButtons (currentLevel);
    }

    private void MoveRocket ()
    {
        logic.rocketController.MoveDown ();
    }

    private void OnDisable ()
    {
        logic.buttonsController.TintEnd -= OnTintEnd;
        logic.rocketController.RocketOff -= OnRocketOff;
        logic.asteroidsController.Unlock -= OnButtonsUnlock;
    }
}
