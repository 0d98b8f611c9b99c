/*
 * Tracks a row of star GameObjects, each with an AnimationPlayer whose animation shows one step's
 * state: green for the current star, gold for a right answer, red for a wrong one.
 * currentStarIndex points at the star in play, and successStarsCount counts gold stars.
 */
using System.Collections.Generic;
using UnityEngine;
using Braredex.SWF;

public class ProgressBar : MonoBehaviour {

    private int currentStarIndex;
    private int successStarsCount;
    private List<GameObject> stars = new List<GameObject>();

    public int CurrentStarIndex {
        get { return currentStarIndex; }
    }

    public int SuccessStarsCount {
        get { return successStarsCount; }
    }

    AnimationPlayer GetCurrentAnimation() {
        return stars[currentStarIndex].GetComponent<AnimationPlayer>();
    }

    public void AddStar(GameObject star) {
        stars.Add(star);
    }

    public void SetCurrentStar() {
        GetCurrentAnimation().Play("Green small idle", true);
    }

    /// <summary>
    /// Colours the current star, advances, and marks the next one green if any is left. Once the
    /// index reaches stars.Count, this must not be called again, because GetCurrentAnimation
    /// indexes the list with it.
    /// </summary>
    public void SwitchStar(bool rightStar) {
        if (rightStar)
            SetRightStar();
        else
            SetWrongStar();

        currentStarIndex++;
        if (currentStarIndex < stars.Count)
            SetCurrentStar();
    }

    public void SetRightStar() {
        // Counting happens here, so calling SetRightStar directly also raises SuccessStarsCount.
        successStarsCount++;
        GetCurrentAnimation().Play("Gold small idle", true);
    }

    public void SetWrongStar() {
        GetCurrentAnimation().Play("Red small idle", true);
    }
}
