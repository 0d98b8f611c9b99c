/*
 * Drives the bike's reaction to road events through the single CurrentState setter, which calls
 * into the shared singletons BikeRoadMovement, BikeCameraJump, LevelLogic and BikeLogic. Init must
 * run before any state is set, because the setter uses the animation, collider, state player and
 * effects player that Init stores, and Init is also what publishes Instance. The only timed step
 * is the coroutine started on Fail, which later sets Afterfail through the same setter.
 */
using System.Collections;
using Braredex.SWF;
using UnityEngine;

// The bike's riding state: each change plays the bike's label, its sound and engine sound, and moves the road and camera.
// Idle asks to ride on again and is kept as Moving; after Fail the road stops for FAIL_TIME, then Afterfail blinks.
public class BikePlayerStateMachine : MonoBehaviour
{
    public enum States
    {
        Idle,
        Moving,
        Jump,
        Oil,
        Sand,
        Fail,
        Afterfail
    }

    public static BikePlayerStateMachine Instance { get; private set; }

    private AnimationPlayer animation;
    private BoxCollider2D bikeCollider;
    private BikeStateAnimationPlayer stateAnimationPlayer;
    private BikeEffectsPlayer effectsPlayer;
    private States currentState;

    public void Init(CustomEntityComponent bike, BoxCollider2D bikeCollider, BikeStateAnimationPlayer stateAnimationPlayer, Transform viewRoot)
    {
        Instance = this;
        animation = bike.wrapper.swfAnimation;
        this.bikeCollider = bikeCollider;
        this.stateAnimationPlayer = stateAnimationPlayer;
        effectsPlayer = viewRoot.GetComponent<BikeEffectsPlayer>();
    }

    public States CurrentState
    {
        get { return currentState; }
        set
        {
            // Since && binds tighter than ||, this reads as: from Fail only Afterfail is accepted,
            // and from Afterfail only Idle; every other request is dropped while the bike is
            // failing.
            if (currentState == States.Fail && value != States.Afterfail || currentState == States.Afterfail && value != States.Idle)
                return;
            // Setting the current state again is ignored, except Jump and Oil, which replay their
            // label and effect on each hit.
            if (currentState == value && value != States.Jump && value != States.Oil)
                return;
            // The value is stored before the switch so the Idle case can overwrite it; Moving has
            // no case, so setting Moving directly only records the state.
            currentState = value;
            switch (value)
            {
                case States.Idle:
                    // Moving is the resting state, so a later Idle coming out of Afterfail passes
                    // the guard above and replays the return to idle.
                    currentState = States.Moving;
                    stateAnimationPlayer.ReturnAnimationToIdle(animation, bikeCollider);
                    effectsPlayer.CurrenEngineState = BikeEffectsPlayer.BikeEngineState.Normal;
                    break;
                case States.Jump:
                    bikeCollider.enabled = false;
                    stateAnimationPlayer.PlayLabel(BikeStringNames.BIKE_SPRINGBOARD, animation);
                    effectsPlayer.PlayBikeEffect(BikeEffectsPlayer.BikeEffects.Springboard);
                    effectsPlayer.CurrenEngineState = BikeEffectsPlayer.BikeEngineState.Jump;
                    BikeCameraJump.Instance.MakeCameraJump(animation.GetLabelDuration(BikeStringNames.BIKE_SPRINGBOARD));
                    break;
                case States.Oil:
                    stateAnimationPlayer.PlayLabel(BikeStringNames.BIKE_OIL, animation);
                    effectsPlayer.PlayBikeEffect(BikeEffectsPlayer.BikeEffects.Oil);
                    break;
                case States.Sand:
                    stateAnimationPlayer.PlayLabel(BikeStringNames.BIKE_SAND_LOOP, animation, true, true);
                    effectsPlayer.CurrenEngineState = BikeEffectsPlayer.BikeEngineState.OnSand;
                    break;
                case States.Fail:
                    bikeCollider.enabled = false;
                    BikeRoadMovement.Instance.roadSpeed = 0f;
                    stateAnimationPlayer.PlayLabel(BikeStringNames.FAIL, animation);
                    effectsPlayer.PlayBikeEffect(BikeEffectsPlayer.BikeEffects.Fail);
                    effectsPlayer.CurrenEngineState = BikeEffectsPlayer.BikeEngineState.Fail;
                    // Stopping every coroutine first leaves at most one fail countdown running
                    // when Fail comes again after Afterfail has ended.
                    StopAllCoroutines();
                    StartCoroutine(WaitAfterFail());
                    break;
                case States.Afterfail:
                    bikeCollider.enabled = false;
                    BikeRoadMovement.Instance.roadSpeed = BikeSettings.ROAD_MOVEMENT_SPEED;
                    stateAnimationPlayer.PlayLabel(BikeStringNames.AFTER_FAIL, animation, true, false, true);
                    effectsPlayer.PlayBikeEffect(BikeEffectsPlayer.BikeEffects.Afterfail);
                    effectsPlayer.CurrenEngineState = BikeEffectsPlayer.BikeEngineState.Normal;
                    break;
            }
        }
    }

    private IEnumerator WaitAfterFail()
    {
        float time = BikeSettings.FAIL_TIME;
        // The countdown only advances while neither the level nor the bike game is paused, so a
        // pause lengthens the real wait by the time spent paused.
        while (time > 0f)
        {
            if (!LevelLogic.Instance.isPausedNow && !BikeLogic.Instance.IsPaused)
                time -= Time.deltaTime;
            yield return null;
        }
        // Set through the property, so the Fail guard lets this through and the Afterfail case
        // runs.
        CurrentState = States.Afterfail;
    }
}
