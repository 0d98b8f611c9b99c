/*
 * Coordinates the two rockets between levels. MoveDown launches the mini rocket. WarpOn hides the
 * hero, runs the main rocket and starts the warp. When the main rocket reports it is gone,
 * RocketOff is raised so the level controller can call FinishMove and build the next level.
 */
using System;
using UnityEngine;

public class SpaceRocketController : BaseComponent
{
    public event Action RocketOff;

    private SpaceMiniRocket miniRocket;
    private SpaceMainRocket mainRocket;

    private SpaceShooterLogic logic;

    public void Init (SpaceMiniRocket miniRocket, SpaceShooterLogic logic)
    {
        this.miniRocket = miniRocket;
        this.logic = logic;
    }

    public void AddMainRocket (SpaceMainRocket mainRocket)
    {
        this.mainRocket = mainRocket;
        // The subscription made here is removed in OnDisable, which assumes AddMainRocket ran
        // beforehand.
        mainRocket.RocketGone += OnRocketGone;
    }

    public void MoveDown ()
    {
        // The rocket is activated before its movement is enabled, which also clears its collided
        // state.
        miniRocket.Activate ();
        miniRocket.EnableMovement ();
        logic.soundPlayer.Play ("mini_rocket", false, 0f, false);
    }

    public void FinishMove ()
    {
        logic.warpController.WarpOff ();
    }

    public void RocketOn ()
    {
        mainRocket.Activate ();
        mainRocket.Run ();
    }

    public void WarpOn ()
    {
        // The hero is hidden before the main rocket launches and the warp starts.
        logic.levelController.HideWeldano ();
        RocketOn ();
        logic.warpController.WarpOn ();
        logic.soundPlayer.Play ("main_rocket", false, 0f, false);
    }

    private void OnRocketGone ()
    {
        // RocketOff is forwarded only when someone is subscribed.
        if ( RocketOff != null ) {
            RocketOff ();
        }
    }

    private void OnDisable ()
    {
        mainRocket.RocketGone -= OnRocketGone;
    }
}
