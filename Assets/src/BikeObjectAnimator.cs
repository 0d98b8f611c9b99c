/*
 * Plays a one-shot label on an AnimationPlayer, then switches it to a looping idle label when the
 * player raises OnPlayEnd, optionally deactivating a GameObject at that point. The idle label and
 * deactivation target live in fields, so a later call before the first animation ends replaces
 * what the pending return will use.
 */
using System;
using UnityEngine;
using Braredex.SWF;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BikeObjectAnimator
{
    private string idleAnimationName;
    private bool setInactiveAfterPlay;
    private GameObject goToSetInactive;

    public void PlayAnimationAndReturnToIdle(AnimationPlayer animationPlayer, string label, string idleAnimationLabel,
        bool setInactiveAfterPlay = false, GameObject goToSetInactive = null)
    {
        this.setInactiveAfterPlay = setInactiveAfterPlay;
        this.goToSetInactive = goToSetInactive;
        idleAnimationName = idleAnimationLabel;
        animationPlayer.IsLooped = false;
        animationPlayer.Play(label);
        animationPlayer.OnPlayEnd += ReturnToIdle;
    }

    private void ReturnToIdle(AnimationPlayer animationPlayer)
    {
        // The handler detaches itself first, so each subscription handles a single end event.
        animationPlayer.OnPlayEnd -= ReturnToIdle;
        animationPlayer.IsLooped = true;
        animationPlayer.Play(idleAnimationName);
        if (setInactiveAfterPlay && goToSetInactive != null)
        {
            goToSetInactive.SetActive(false);
        }
    }
}
