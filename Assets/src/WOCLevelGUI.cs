/*
 * Runs the level screen's buttons: pause and resume with a camera blur and map blocking, and mute
 * toggles for narration, music and sound whose sprite and label follow each player's mute flag.
 * Home and next buttons record completion and return to the main menu scene. The next button
 * appears only once the card task has been shown or the level was already completed, and only
 * while the pause panel is hidden. Init, called by the GUI switcher on the Level scene, resets
 * these states for each level.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnezo.StandAloneGames.MainLogic;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// This script handles the In-level user interface for buttons like Music and Sound buttons, play, pause and next level.
/// </summary>
public class WOCLevelGUI : MonoBehaviour
{
    [SerializeField]
    private Button pauseButton;    
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private GameObject pausePanel;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button homeButton;
    [SerializeField]
    private Button soundButton;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Button narrationButton;
    [SerializeField]
    private Button faderButton;
    [SerializeField]
    private Sprite soundOn;
    [SerializeField]
    private Sprite soundOff;
    [SerializeField]
    private Sprite musicOn;
    [SerializeField]
    private Sprite musicOff;
    [SerializeField]
    private Sprite narrationOn;
    [SerializeField]
    private Sprite narrationOff;
    
    [SerializeField]
    private Shader ShaderForBlur;
    private BlurOptimized blurComponent;
    private bool showNext;

    private void Start()
    {
        // Hook the callback methods.
        homeButton.onClick.AddListener(OnHomeButton);
        pauseButton.onClick.AddListener(OnPauseButton);
        playButton.onClick.AddListener(OnPlayButton);
        soundButton.onClick.AddListener(OnSoundButton);
        musicButton.onClick.AddListener(OnMusicButton);
        narrationButton.onClick.AddListener(OnNarrationButton);
        nextButton.onClick.AddListener(OnNextButtonClick);
        // The fader button resumes play through the same handler as the play button.
        faderButton.onClick.AddListener(OnPlayButton);
        // The card manager posts this notification when its photo sequence finishes, which unlocks
        // the next button.
        NotificationCenter.Instance.AddObserver(this, CardTaskShown, NotificationName.ON_CARD_TASK_SHOWN);
    }

    private void CardTaskShown(Notification obj)
    {
        showNext = true;
        CheckNextButtonState();
    }

    private void SetCurrentLevelComplete()
    {
        // Records result 1 only when the next button is unlocked and the level isn't already
        // stored as Completed, so repeated exits don't rewrite a finished level's result.
        if (showNext && (GameModel.Player.GetProgress(LevelLogic.Instance.levelString) == null || GameModel.Player.GetProgress(LevelLogic.Instance.levelString).type != LevelType.Completed))
        {
            GameModel.Player.SetLevelResult(1);
        }
    }

    private void OnNextButtonClick()
    {
        // Completion is stored before the level closes and the main menu scene loads.
        SetCurrentLevelComplete();
        LevelLogic.Instance.CloseLevel();
        SceneLoader.Instance.LoadScene(StandaloneMainStorage.Instance.ApplicationManager.App.NameOfMainMenuScene, "WOCGUI", false);
    }

    public void Init()
    {
        // showNext is cleared on each entry to a level; CheckNextButtonState then derives it again
        // from the last played level's stored progress.
        showNext = false;
        pausePanel.SetActive(false);
        pauseButton.gameObject.SetActive(true);
        CheckNarrationButtonState();
        CheckMusicButtonState();
        CheckSoundButtonState();
        CheckNextButtonState();
    }

    private void CheckNextButtonState()
    {
        // A level completed earlier unlocks next at once, without waiting for the card
        // notification.
        if (!showNext)
        {
            var lastLevelID = GameModel.Player.LastLevelPlayedId;
            var progress = GameModel.Player.GetProgress(lastLevelID);
            if(progress != null && progress.type == LevelType.Completed)
            {
                showNext = true;
            }
        }

        if(!showNext)
        {
            nextButton.gameObject.SetActive(false);
            return;
        }

        // While paused, the next button stays hidden; OnPlayButton checks it again on resume.
        if(!pausePanel.activeSelf)
        {
            nextButton.gameObject.SetActive(true);
        }
        else
        {
            nextButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback for home button
    /// </summary>
    private void OnHomeButton()
    {
        SetCurrentLevelComplete();
        // Uses the same completion rule as next, and also lifts the pause before the level closes.
        LevelLogic.Instance.SetPause(false, false);
        LevelLogic.Instance.CloseLevel();
        SceneLoader.Instance.LoadScene(StandaloneMainStorage.Instance.ApplicationManager.App.NameOfMainMenuScene, "WOCGUI", false);
    }

    /// <summary>
    /// Callback for narration button
    /// </summary>
    private void OnNarrationButton()
    {
        // Each toggle flips its player's mute flag and then refreshes only its own button.
        AudioProvider.VoicePlayer.IsMute = !AudioProvider.VoicePlayer.IsMute;
        CheckNarrationButtonState();
    }

    /// <summary>
    /// Callback for music button
    /// </summary>
    private void OnMusicButton()
    {
        AudioProvider.BackgroundMusicPlayer.IsMute = !AudioProvider.BackgroundMusicPlayer.IsMute;
        CheckMusicButtonState();
    }

    /// <summary>
    /// Callback for sound button
    /// </summary>
    private void OnSoundButton()
    {
        AudioProvider.SoundPlayer.IsMute = !AudioProvider.SoundPlayer.IsMute;
        CheckSoundButtonState();
    }

    private void CheckNarrationButtonState()
    {
        SetButtonState(narrationButton, AudioProvider.VoicePlayer, narrationOn, narrationOff, "Narration ON", "Narration OFF");
    }

    private void CheckMusicButtonState()
    {
        SetButtonState(musicButton, AudioProvider.BackgroundMusicPlayer, musicOn, musicOff, "Music ON", "Music OFF");
    }

    private void CheckSoundButtonState()
    {
        SetButtonState(soundButton, AudioProvider.SoundPlayer, soundOn, soundOff, "Sound ON", "Sound OFF");
    }

    private void SetButtonState(Button button, IAudioBase player, Sprite on, Sprite off, string textOn, string textOff)
    {
        Image image = button.GetComponent<Image>();
        // A muted player shows the off sprite and label, an unmuted one the on pair; the label is
        // the first Text found under the button.
        image.sprite = player.IsMute ? off : on;
        Text text = button.GetComponentInChildren<Text>();
        text.text = player.IsMute ? textOff : textOn;
    }

    /// <summary>
    /// Callback for play button
    /// </summary>
    private void OnPlayButton()
    {
        // Ignored while the shared input blocker reports Blocked.
        if ((InputBlocker.Instance != null) && (InputBlocker.Instance.Blocked))
        {
            return;
        }

        if (LevelLogic.Instance != null)
        {
            LevelLogic.Instance.SetPause(false, false);
        }

        if (blurComponent != null)
        {
            blurComponent.enabled = false;
        }

        pauseButton.gameObject.SetActive(true);
        pausePanel.SetActive(false);
        // Checked again because OnPauseButton hid the next button.
        CheckNextButtonState(); 

        if (CameraSwipeZoomComponent.Instance != null)
        {
            // Releases the map blocker set when pausing.
            CameraSwipeZoomComponent.Instance.SetMapBlocker(false);
        }
    }

    /// <summary>
    /// Callback for the pause button
    /// </summary>
    private void OnPauseButton()
    {
        if ((InputBlocker.Instance != null) && (InputBlocker.Instance.Blocked))
        {
            return;
        }

        if (LevelLogic.Instance != null)
        {
            LevelLogic.Instance.SetPause(true, false);
        }

        nextButton.gameObject.SetActive(false);

        //Enable blur component
        if (blurComponent == null)
        {
            // The blur is added to the main camera on the first pause and reused afterwards, only
            // toggled on and off.
            blurComponent = Camera.main.gameObject.AddComponent<BlurOptimized>();
            blurComponent.blurShader = ShaderForBlur;
            blurComponent.downsample = 2;
            blurComponent.blurSize = 4;
            blurComponent.blurIterations = 1;
        }
        if (blurComponent != null)
        {
            blurComponent.enabled = true;
        }
        
        pauseButton.gameObject.SetActive(false);
        pausePanel.SetActive(true);

        if (CameraSwipeZoomComponent.Instance != null)
        {
            // Sets the camera component's map blocker while the pause panel is up; OnPlayButton
            // releases it.
            CameraSwipeZoomComponent.Instance.SetMapBlocker(true);
        }
    }
}
