/*
 * Drives a step-by-step tutorial from asteroid events. For each new asteroid the hand is placed by
 * its button, and Update watches until that asteroid drops to TUTORIAL_LINE. Then asteroids stop,
 * the hand shows and only that button unlocks. A click hides the hand and counts one step. After
 * TUTORIALS_QUANTITY steps, tutorial mode ends, all buttons unlock and the asteroid event is
 * unsubscribed.
 */
using UnityEngine;

public class SpaceShooterTutorial : BaseComponent
{
    private bool isActive;
    private int tutorialCounter;
    private SpaceShooterButton tutorialButton;
    private SpaceShooterLogic logic;
    private Transform hand;

    public void Init(SpaceShooterLogic logic, Transform hand)
    {
        this.hand = hand;
        this.logic = logic;
        logic.asteroidsController.NewAsteroid += SetTutorialHand;
        ActivateHand(false);
    }

    private void SetTutorialHand(SpaceShooterButton button)
    {
        Vector3 position = button.transform.localPosition + logic.settings.tutorialOffset;
        hand.localPosition = position;
        isActive = true;
        tutorialButton = button;
        // The handler subscribes once per asteroid and TutorialOff removes it, so each button
        // click counts at most one step.
        button.Clicked += TutorialOff;
    }

    private void TutorialOn()
    {
        // Clearing isActive makes Update fire TutorialOn only once per armed asteroid.
        isActive = false;
        ActivateHand(true);
        logic.asteroidsController.StopAsteroids();
        tutorialButton.SetLock(false);
    }

    private void ActivateHand(bool activity)
    {
        hand.gameObject.SetActive(activity);
    }

    private void TutorialOff(SpaceShooterButton button)
    {
        ActivateHand(false);
        tutorialCounter++;

        if (tutorialCounter == SpaceShooterSettings.TUTORIALS_QUANTITY)
        {
            logic.IsTutorialOn = false;
            logic.buttonsController.UnlockButtons();
            logic.asteroidsController.NewAsteroid -= SetTutorialHand;
        }
        else
        {
            // Between steps every button is locked; TutorialOn later unlocks only the target
            // button.
            logic.buttonsController.LockButtons();
        }

        button.Clicked -= TutorialOff;
    }

    private void Update()
    {
        if (isActive && logic.asteroidsController.currentWave != null)
        {
            SpaceShooterAsteroid asteroid = logic.asteroidsController.currentWave.CurrentAsteroid;

            if (asteroid != null)
            {
                // The check is in local space, so it fires once y is 250 or lower.
                if (asteroid.cachedTransform.localPosition.y <= SpaceShooterSettings.TUTORIAL_LINE)
                {
                    TutorialOn();
                }
            }
        }
    }
}
