/*
 * Drives the in-level HUD: the pause, help and next buttons, the pause panel, and reactions to
 * LevelLogic's level-state and pause events. OnEnable subscribes to those events and OnDisable
 * unsubscribes. Init, called each time the level is entered, wires the buttons and chooses normal
 * or continue mode. Pause is requested from LevelLogic and the UI follows its PauseChanged event.
 * Help restarts the current card and, after the reload, may post a tutorial start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelGUI : MonoBehaviour
{

    [SerializeField]
    private MeshRenderer clip;
    [SerializeField]
    private GameObject childObjects;
    [SerializeField]
    private PausePanel pausePanel;
    [SerializeField]
    private AnimatedRoundButton pauseButton;
    [SerializeField]
    private AnimatedRoundButton helpButton;
    [SerializeField]
    private AnimatedRoundButton nextButton;
    [SerializeField]
    private AnimatedRoundButton restartButton;

    private LevelState lastLevelState;
    private bool isContinues = false;

    private bool isPaused;
    private bool isLocked;
    
    private void OnEnable()
    {
        // These handlers stay attached only while this object is active.
        LevelLogic.Instance.onLevelStateChanged += DeactivateHelpButton;
        LevelLogic.Instance.PauseChanged += OnPauseChanged;
        pausePanel.HelpNeeded += OnHelpNeeded;
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    private void OnLevelWasLoaded(int level)
    {
        // Loading the scene with build index 1 clears isLocked through the CreateCard path.
        if (level == 1)
        {
            UnlockAndUnsubscribeFromLevelCreated(LevelState.CreateCard);
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus while a card is being played pauses the level.
        if (!focusStatus && LevelLogic.Instance != null && LevelLogic.Instance.LevelState == LevelState.CardPlaying)
        {
            LevelLogic.Instance.SetPause(true);
        }
    }

    private void OnDisable()
    {
        if (clip != null)
        {
            clip.sortingLayerName = "UI";
        }

        // Clearing the click handlers stops the buttons from calling into this object while it is
        // inactive.
        pauseButton.SetOnClick(null, null);
        nextButton.SetOnClick(null, null);
        helpButton.SetOnClick(null, null);

        pausePanel.HelpNeeded -= OnHelpNeeded;

        // LevelLogic.Instance is checked because it may already be null by the time this runs.
        if (LevelLogic.Instance != null)
        {
            LevelLogic.Instance.onLevelStateChanged -= DeactivateHelpButton;
            LevelLogic.Instance.PauseChanged -= OnPauseChanged;
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        }
    }

    public void Init(bool isContinues)
    {
        this.isContinues = isContinues;

        clip.sortingLayerName = "UI";

        pauseButton.SetOnClick(OnPauseButton);
        helpButton.SetOnClick(OnHelpButton);
        nextButton.SetOnClick(OnNextButton);

        LevelLogic.Instance.SetPause(false);

        // The help button starts hidden; it appears only through ON_SHOW_HELP_BUTTON or a reload
        // back into CreateCard.
        helpButton.gameObject.SetActive(false);
        childObjects.SetActive(true);

        // Continue mode hides Next, disables help and skips the help notification; normal mode
        // subscribes to the notification.
        if (isContinues)
        {
            nextButton.gameObject.SetActive(false);
            helpButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            NotificationCenter.Instance.AddObserver(this, ShowHelpButton, NotificationName.ON_SHOW_HELP_BUTTON);

            nextButton.gameObject.SetActive(true);
            helpButton.GetComponent<Button>().interactable = true;
        }

        // Clears any lock left over from an earlier session.
        isLocked = false;
    }

    private void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.FinalScreen)
        {
            // Reaching the final screen returns to the map scene.
            SceneLoader.Instance.LoadScene("Map", "GUI");
        }
    }


    private void OnPauseChanged(bool pause)
    {
        isPaused = pause;
        // The HUD children and the pause panel are shown alternately, never both at once.
        childObjects.SetActive(!isPaused);
        pausePanel.gameObject.SetActive(isPaused);
    }

    private void OnHelpNeeded ()
    {
        OnHelpButton(null, null);
    }

    private void ShowHelpButton(Notification obj)
    {
        var card = FindObjectOfType<CardComponent>();
        // Help appears only if the current card has a tutorial.
        if (card != null && card.IsHasTutorial)
        {
            helpButton.gameObject.SetActive(true);
        }
    }

    public void OnBackButton()
    {
        // Ignored until LevelLogic leaves Init. Back toggles pause: either the pause panel is
        // shown at once and a pause is requested, or the panel is hidden and the level resumes.
        if (LevelLogic.Instance != null && LevelLogic.Instance.LevelState != LevelState.Init)
        {
            if (!isPaused)
            {
                OnPauseChanged(true);
                OnPauseButton(null, null);
            }
            else if (isPaused)
            {
                OnPauseChanged(false);
                LevelLogic.Instance.SetPause(false);
            }
        }
    }

    private void OnPauseButton(GameObject responder, EventArgs args)
    {
        // Clicks are ignored while touch input is blocked.
        if(TouchComponent.isBlockInput)
            return;
        
        if(isLocked) return;
       
        // isLocked is held only during the synchronous SetPause call, so a pause or next click
        // reached again from inside that call returns early.
        isLocked = true;
        LevelLogic.Instance.SetPause(true);
        isLocked = false;
    }

    private void OnHelpButton(GameObject responder, EventArgs args)
    {
        // Removing before adding keeps a single ReloadComplete subscription however often help is
        // clicked.
        LevelLogic.Instance.onCardChanged -= ReloadComplete;
        LevelLogic.Instance.onCardChanged += ReloadComplete;
        LevelLogic.Instance.SetPause(false);
        LevelLogic.Instance.RestartButtonClick();
    }

    private void OnNextButton(GameObject responder, EventArgs args)
	{
	    if(isLocked)
	        return;
	    
	    isLocked = true;
	    LevelLogic.Instance.NextButtonClick(ChangeCardAnim.Yellow);
	    isLocked = false;
	}

    private void ReloadComplete(bool isTutorialNeeded)
    {
        // Acts once: the handler unsubscribes on the first card change after a help restart.
        LevelLogic.Instance.onCardChanged -= ReloadComplete;

        if (isTutorialNeeded)
        {
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_TUTORIAL_START);
        }
    }

    private void UnlockAndUnsubscribeFromLevelCreated(LevelState state)
    {
        // Any other state is ignored, and the subscription stays in place.
        if(state != LevelState.CreateCard)
            return;
        isLocked = false;
        LevelLogic.Instance.onLevelStateChanged -= UnlockAndUnsubscribeFromLevelCreated;
    }

    void DeactivateHelpButton(LevelState state)
    {
        // On reaching CreateCard, help is shown only if the previous state was CardReload and the
        // level is not in continue mode. CardReload followed by CreateCard shows it; CardPlaying
        // followed by CreateCard hides it.
        if (state == LevelState.CreateCard)
        {
            helpButton.gameObject.SetActive(lastLevelState == LevelState.CardReload && !isContinues);
        }
        // Updated on every state change so the next call knows which state came before.
        lastLevelState = state;
    }
}
