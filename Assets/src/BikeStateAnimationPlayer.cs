/*
 * Singleton MonoBehaviour that plays bike state labels. PlayLabel either plays a label and hooks
 * ReturnToIdle to OnPlayEnd, or starts a coroutine that blinks opacity every 0.2 s until playback
 * stops or IsBlinking is cleared, then calls ReturnToIdle directly. ReturnToIdle clears
 * BikePlayerMovement.IsBusy and sets the state machine to Fail or Idle. ReturnAnimationToIdle ends
 * blinking, re-enables the collider, restores road speed and loops the idle label. Instance is
 * only set in Awake.
 */
using System;
using System.Collections;
using Braredex.SWF;
using UnityEngine;

public class BikeStateAnimationPlayer : MonoBehaviour
{
    public static BikeStateAnimationPlayer Instance { get; private set; }

    private bool IsBlinking { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    public void PlayLabel(string labelName, AnimationPlayer animationPlayer, bool disableInput = true, bool isLooped = false, bool toggleOpacity = false)
    {
        if (toggleOpacity)
        {
            // Cancels any earlier blink so only one coroutine toggles opacity.
            StopAllCoroutines();
            StartCoroutine(PlayAnimationWithToggleOpacity(animationPlayer, labelName));
        }
        else
        {
            animationPlayer.IsLooped = isLooped;
            animationPlayer.Play(labelName, isLooped);
            animationPlayer.OnPlayEnd += ReturnToIdle;
        }
    }

    public void ReturnToIdle(AnimationPlayer player)
    {
        // Looped plays only detach the handler and leave the state unchanged.
        if (player.IsLooped)
        {
            player.OnPlayEnd -= ReturnToIdle;
            return;
        }
        BikePlayerMovement.IsBusy = false;
        player.OnPlayEnd -= ReturnToIdle;
        // The label "Weldano fail" leads to Fail; every other label leads to Idle.
        BikePlayerStateMachine.Instance.CurrentState =
            player.LabelName == "Weldano fail"
                ? BikePlayerStateMachine.States.Fail
                : BikePlayerStateMachine.States.Idle;
    }

    public void ReturnAnimationToIdle(AnimationPlayer animationPlayer, Collider2D playerCollider2D)
    {
        if (!playerCollider2D.isActiveAndEnabled)
            playerCollider2D.enabled = true;
        // Clearing this makes a running blink loop exit at its next check.
        IsBlinking = false;
        BikeRoadMovement.Instance.roadSpeed = BikeSettings.ROAD_MOVEMENT_SPEED;
        animationPlayer.Play("Weldano idle", true);
        animationPlayer.IsPlaying = true;
    }

    public IEnumerator PlayAnimationWithToggleOpacity(AnimationPlayer animationPlayer, string label)
    {
        animationPlayer.IsLooped = false;
        IsBlinking = true;
        animationPlayer.Play(label);
        while (animationPlayer.IsPlaying && IsBlinking)
        {
            // The tolerance check treats opacity near 1 as 1, so 1 becomes 0 and any other value
            // becomes 1.
            animationPlayer.Opacity = Math.Abs(animationPlayer.Opacity - 1f) < 0.0001f ? 0f : 1f;
            yield return new WaitForSeconds(0.2f);
        }
        animationPlayer.Opacity = 1;
        IsBlinking = false;
        ReturnToIdle(animationPlayer);
        yield return null;
    }
}
