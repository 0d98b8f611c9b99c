/*
 * One asteroid of a wave. It inherits flying and collision with the hero from SpaceMovingBody. A
 * right shot marks it collided, waits 0.5 s, plays its explosion, submits a positive score and, if
 * it closed its wave, raises NewWave. A wrong shot plays a ricochet, submits a negative score and
 * then returns to a looping fly label. Reaching the hero resets the score counter, knocks the hero
 * down and raises NewWave when the splash animation ends. Only the wave's active asteroid can end
 * the level or lock the buttons.
 */
using System;
using System.Collections;
using Braredex.SWF;
using UnityEngine;

public class SpaceShooterAsteroid : SpaceMovingBody
{
    /// <summary>
    /// Set only by the wave on the asteroid whose addition filled it, so it marks the last asteroid
    /// of that wave.
    /// </summary>
    private bool isActive;
    private CustomGameTimer timer;

    private SpaceShooterLogic logic;
    private SpaceAsteroidsWave wave;
    private SwfWrapper wrapper;

    public int colorIndex;
    public int shapeIndex;

    private AnimationPlayer animation;

    public event Action NewWave;

    public void Init (SpaceShooterLogic logic, int colorIndex)
    {
        this.colorIndex = colorIndex;
        this.logic = logic;
        // The base class's CheckCollision reads cachedTransform, so it is set here.
        cachedTransform = transform;

        timer = new CustomGameTimer (logic);
    }

    public SwfWrapper Wrapper
    {
        get
        {
            return wrapper ?? (wrapper = GetComponent<SwfWrapper> ());
        }
    }

    public bool LastInWave
    {
        get { return isActive; }
    }

    public bool Collided
    {
        get { return isCollided; }
    }

    public AnimationPlayer Animation
    {
        get
        {
            return animation ?? (animation = GetComponentInChildren<AnimationPlayer> ());
        }
    }

    public SpaceAsteroidsWave Wave { get { return wave; } set { wave = value; } }

    /// <summary>
    /// The animation is rewound, so the label plays from its start.
    /// </summary>
    public void PlayLabel (string label, bool isLooped = false)
    {
        Animation.Rewind (false);
        Animation.Play (label, false);

        if ( isLooped ) {
            // Looping is only ever switched on here, never off, so a later non-looping call leaves
            // an earlier looping state in place.
            Animation.IsLooped = true;
        }

        Animation.IsPlaying = true;
    }

    public void SetActive (bool activity)
    {
        isActive = activity;
    }

    public override void Splash ()
    {
        // The flag is set first, so the per-frame collision check and later shots are ignored from
        // here on.
        isCollided = true;

        VerifyLevelEnd ();
        VerifyButtonsState ();

        ClearScores ();
        PlaySplash ();
    }

    public void WrongShoot ()
    {
        // Hits on an asteroid that has already collided are ignored, and a new ricochet restarts
        // any running effect.
        if ( isCollided ) {
            return;
        }

        StopAllCoroutines ();
        StartCoroutine ("PlayWrongShoot");
    }

    public void RightShoot ()
    {
        if ( isCollided ) {
            return;
        }

        // Marked collided at once, before the delayed explosion, so repeated hits and the hero
        // collision cannot act on it again.
        isCollided = true;
        VerifyLevelEnd ();
        StopAllCoroutines ();
        StartCoroutine ("PlayRightShoot");
    }

    private void VerifyLevelEnd ()
    {
        if ( LastInLevel () ) {
            logic.levelController.EndLevel ();
        }
    }

    private void VerifyButtonsState ()
    {
        if ( LastInLevel () ) {
            logic.buttonsController.LockButtons ();
        }
    }

    private void ClearScores ()
    {
        logic.scoreCounter.ResetScoreCount ();
    }

    private bool LastInLevel ()
    {
        // Requires Wave to be set, which SpaceAsteroidsWave.AddAsteroid does.
        return (isActive && wave.lastInLevel);
    }

    private void OnLabelEnd (AnimationPlayer animationPlayer)
    {
        // The handler removes itself, so it fires once per splash.
        Animation.OnPlayEnd -= OnLabelEnd;

        if ( isActive && (NewWave != null) ) {
            NewWave ();
        }
    }

    private void PlaySplash ()
    {
        StopAllCoroutines ();

        logic.weldanoController.FallDown ();
        logic.soundPlayer.Play ("weldano_boom", false, 0f, false);

        PlayLabel ("boom2");
        Animation.OnPlayEnd += OnLabelEnd;
    }

    private IEnumerator PlayRightShoot ()
    {
        // Waits 0.5 s through the game timer, then waits out any pause before playing the
        // explosion.
        yield return StartCoroutine (timer.Count (0.5f));
        while ( logic.Paused ) {
            yield return null;
        }

        logic.soundPlayer.Play ("right_shoot", false, 0f, false);

        PlayLabel ("boom");
        while ( logic.Paused || Animation.IsPlaying ) {
            yield return null;
        }

        logic.SubmitScore (true);

        // Sounds are stopped before the next wave starts.
        if ( isActive && (NewWave != null) ) {
            logic.soundPlayer.StopAllSounds ();
            NewWave ();
        }

        yield return null;
    }

    private IEnumerator PlayWrongShoot ()
    {
        // Animation labels are built from this asteroid's shape and color names, as
        // "<shape>-<color> ricochet" and "<shape>-<color> fly".
        var shape = logic.settings.shapes[shapeIndex];
        var color = logic.settings.colors[colorIndex];
        var wrongLabel = shape + "-" + color + " ricochet";
        var defaultLabel = shape + "-" + color + " fly";

        yield return StartCoroutine (timer.Count (0.5f));

        while ( logic.Paused ) {
            yield return null;
        }
        logic.soundPlayer.Play ("ricochet", false, 0f, false);

        PlayLabel (wrongLabel);
        while ( logic.Paused || Animation.IsPlaying ) {
            yield return null;
        }

        logic.SubmitScore (false);

        // After the ricochet the asteroid goes back to a looping fly animation.
        PlayLabel (defaultLabel, true);

        yield return null;
    }

    public void Stop ()
    {
        movement.StopMovement ();
    }
}
