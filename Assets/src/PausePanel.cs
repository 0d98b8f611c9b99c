/*
 * Drives the in-level pause panel. While enabled, it wires its round buttons and the background
 * fader to handlers that resume, restart, leave for the map, step between cards, toggle all audio
 * or raise HelpNeeded, and it unhooks them all on disable. It listens to LevelLogic.Instance
 * card-number and level-state events so the arrows, caption, card counter and help button follow
 * the current card. The isLocked flag guards the resume, restart, exit and arrow handlers against
 * re-entry while they call into LevelLogic, and the arrow handlers also let the card-changed
 * callback clear it.
 */
using System;
using System.Collections.Generic;

using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{    
    private const string SOURCE = "level";
    private const string DESTINATION = "webview";

    /// <summary>
    /// Raised by the help button. It starts as an empty delegate, so it can be invoked without a
    /// null check even when nothing subscribes.
    /// </summary>
    public event Action HelpNeeded = delegate { };

    [SerializeField] private GameObject pauseFader;
    [SerializeField] private Text levelCaption;
    [SerializeField] private Text levelCount;

    [SerializeField] private AnimatedRoundButton playButton;
    [SerializeField] private AnimatedRoundButton mapButton;
    [SerializeField] private AnimatedRoundButton audioOffButton;
    [SerializeField] private AnimatedRoundButton audioOnButton;
    [SerializeField] private AnimatedRoundButton helpButton;
    [SerializeField] private AnimatedRoundButton restartButton;
    [SerializeField] private AnimatedRoundButton parentButton;
    [SerializeField] private AnimatedRoundButton arrowLeftButton;
    [SerializeField] private AnimatedRoundButton arrowRightButton;

    /// <summary>
    /// Re-entry guard shared by the fader, play, map, restart and arrow handlers. Each sets it
    /// before calling LevelLogic and clears it afterwards, and OnEnable and OnCardChanged(bool)
    /// also reset it.
    /// </summary>
    private bool isLocked = false;

    private void OnEnable()
    {
        // Runs first so that exactly one of the two audio buttons is visible before the handlers
        // are attached.
        CheckAudioIfAudioPlayersAreMuted();

        pauseFader.GetComponent<Button>().onClick.AddListener(OnPressFader);

        playButton.SetOnClick(OnPlayButton);
        mapButton.SetOnClick(OnMapButton);
        mapButton.SetClickSound("StaticSounds/GUI/level_exit");
        audioOffButton.SetOnClick(OnAudioOffButton);
        audioOnButton.SetOnClick(OnAudioOnButton);
        restartButton.SetOnClick(OnRestartButton);
        parentButton.gameObject.SetActive(false);
        arrowLeftButton.SetOnClick(OnArrowLeftButton);
        arrowRightButton.SetOnClick(OnArrowRightButton);
        helpButton.SetOnClick(OnHelpButton);
        // Help is disabled for continuous levels. The card check below can only disable it
        // further, never re-enable it.
        helpButton.GetComponent<Button>().interactable = !LevelLogic.Instance.currentLevel.IsContinuous();

        // FindObjectOfType returns the first active card in the scene, or null if there is none,
        // in which case only the continuous-level rule applies.
        CardComponent card = UnityEngine.Object.FindObjectOfType<CardComponent>();
        if (card != null)
        {
            if (!card.IsHasTutorial)
            {
                helpButton.GetComponent<Button>().interactable = false; // set off button if not tutorial on card
            }
        }
        // These bind the int overload of OnCardChanged and ChangeTutorialButtonState. OnDisable
        // reaches LevelLogic.Instance again to remove both.
        LevelLogic.Instance.onCurrentCardNumber += OnCardChanged;
        LevelLogic.Instance.onLevelStateChanged += ChangeTutorialButtonState;

        // Clears any lock left from an earlier showing, such as an arrow press whose card-changed
        // callback never arrived.
        isLocked = false;

        UpdatePrevNextButtons();
    }

    /// <summary>
    /// Mirrors OnEnable: it clears every button callback and all fader listeners and detaches from
    /// LevelLogic events, so a hidden panel reacts to nothing.
    /// </summary>
    private void OnDisable()
    {
        playButton.SetOnClick(null);
        mapButton.SetOnClick(null);
        audioOffButton.SetOnClick(null);
        audioOnButton.SetOnClick(null);
        helpButton.SetOnClick(null);
        restartButton.SetOnClick(null);
        parentButton.SetOnClick(null);
        arrowLeftButton.SetOnClick(null);
        arrowRightButton.SetOnClick(null);

        LevelLogic.Instance.onCurrentCardNumber -= OnCardChanged;
        LevelLogic.Instance.onLevelStateChanged -= ChangeTutorialButtonState;

        pauseFader.GetComponent<Button>().onClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// Only the CreateCard state re-evaluates help. Unlike OnEnable, it can turn the button back on
    /// when the new card has a tutorial, and it ignores whether the level is continuous. If no card
    /// is found, the button keeps its previous state.
    /// </summary>
    private void ChangeTutorialButtonState(LevelState state)
    {
        if (state == LevelState.CreateCard)
        {
            CardComponent card = UnityEngine.Object.FindObjectOfType<CardComponent>();
            if (card != null)
            {
                if (!card.IsHasTutorial)
                {
                    helpButton.GetComponent<Button>().interactable = false; // set off button if not tutorial on card
                }
                else
                {
                    helpButton.GetComponent<Button>().interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Tapping the dimmed background acts like the play button: it only unpauses the level.
    /// </summary>
    private void OnPressFader()
    {
        if (isLocked)
        {
            return;
        }

        isLocked = true;

        LevelLogic.Instance.SetPause(false);

        isLocked = false;
    }

    private void OnArrowLeftButton(GameObject responder, System.EventArgs args)
    {
        if (isLocked)
        {
            return;
        }    

        isLocked = true;
        // Subscribes the bool overload, which removes itself on the first card change. The lock is
        // also cleared as soon as PrevCardUI returns.
        LevelLogic.Instance.onCardChanged += OnCardChanged;
        LevelLogic.Instance.PrevCardUI();

        isLocked = false;
    }
    private void OnArrowRightButton(GameObject responder, System.EventArgs args)
    {
        if (isLocked)
        {
            return;
        }    

        isLocked = true;
        LevelLogic.Instance.onCardChanged += OnCardChanged;
        LevelLogic.Instance.NextCardUI();

        isLocked = false;        
    }

    /// <summary>
    /// One-shot callback for onCardChanged: it unsubscribes itself and clears the lock. The
    /// parameter is not used.
    /// </summary>
    private void OnCardChanged(bool isTutorialNeeded)
    {
        LevelLogic.Instance.onCardChanged -= OnCardChanged;
        isLocked = false;
    }

    private void OnPlayButton(GameObject responder, EventArgs args) 
    {
        if (isLocked)
        {
            return;
        }
        isLocked = true;

        LevelLogic.Instance.SetPause(false);

        isLocked = false;        
    }
    private void OnMapButton(GameObject responder, EventArgs args) 
    {
        if (isLocked)
        {
            return;
        }    
        isLocked = true;
        
        LevelLogic.Instance.SetPause(false);
        // The order is unpause, close the level, release the lock, and only then request the Map
        // scene load.
        LevelLogic.Instance.CloseLevel();

        isLocked = false;

        SceneLoader.Instance.LoadScene("Map", "GUI", false);
    }

    /// <summary>
    /// This button is shown when all players are muted. Pressing it unmutes music, voice and
    /// effects and swaps in the other button; OnAudioOnButton does the reverse.
    /// </summary>
    private void OnAudioOffButton(GameObject responder, EventArgs args) 
    {
        audioOnButton.gameObject.SetActive(true);
        audioOffButton.gameObject.SetActive(false);

        AudioProvider.BackgroundMusicPlayer.IsMute = false;
        AudioProvider.VoicePlayer.IsMute = false;
        AudioProvider.SoundPlayer.IsMute = false;
    }
    private void OnAudioOnButton(GameObject responder, EventArgs args) 
    {
        audioOffButton.gameObject.SetActive(true);
        audioOnButton.gameObject.SetActive(false);

        AudioProvider.BackgroundMusicPlayer.IsMute = true;
        AudioProvider.VoicePlayer.IsMute = true;
        AudioProvider.SoundPlayer.IsMute = true;
    }

    private void OnHelpButton(GameObject responder, EventArgs args) 
    {
        HelpNeeded();
    }

    private void OnRestartButton(GameObject responder, EventArgs args) 
    {
        if (isLocked)
        {
            return;
        }
        isLocked = true;

        // Only restart passes a second argument to SetPause; resume and exit call it with one.
        LevelLogic.Instance.SetPause(false, true);
        LevelLogic.Instance.RestartButtonClick();

        isLocked = false;
    }

    private void OnParentButton(GameObject responder, EventArgs args)
    {
        SceneLoader.Instance.ShowDashboard();
    }

    /// <summary>
    /// Handler for onCurrentCardNumber. The number is ignored because UpdatePrevNextButtons reads
    /// CurrentCardNumber directly.
    /// </summary>
    private void OnCardChanged(int currentCardNumber)
    {
        UpdatePrevNextButtons();
    }

    /// <summary>
    /// Refreshes the arrows, caption and counter. Example: with 5 cards and CurrentCardNumber 0,
    /// the left arrow hides, the right shows and the counter reads 1 / 5. At number 4, the left
    /// shows, the right hides and it reads 5 / 5. A one-card level hides both arrows.
    /// </summary>
    private void UpdatePrevNextButtons()
    {
        arrowLeftButton.gameObject.SetActive(LevelLogic.Instance.CurrentCardNumber > 0);
        arrowRightButton.gameObject.SetActive(LevelLogic.Instance.CurrentCardNumber < LevelLogic.Instance.currentLevel.cards.Count - 1);

        // The caption comes from the chapter holding the player's last played level, not from
        // LevelLogic. If no level in that chapter matches the id, the caption is left unchanged.
        Chapter chapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
        List<LevelHeader> levelsInChapter = chapter.GetAllLevels();

        foreach (var level in levelsInChapter)
        {
            if (level.id == GameModel.Player.LastLevelPlayedId)
            {
                // A LocalizedText component is added on demand so the caption can be set directly
                // to the localized word for level followed by the level's label.
                LocalizedText locText = levelCaption.gameObject.GetComponent<LocalizedText>();
                if (locText == null)
                    locText = levelCaption.gameObject.AddComponent<LocalizedText>();
                locText.SetTextDirectly(Localization.GetString("Level") + " " + level.worldSelector.label);

                break;
            }
        }

        // Each refresh resets the counter's font to LocalizedText.originalFont and then writes the
        // one-based card position over the card total.
        levelCount.font = LocalizedText.originalFont;
        levelCount.text = (LevelLogic.Instance.CurrentCardNumber + 1) + " / " + LevelLogic.Instance.currentLevel.cards.Count;
    }

    /// <summary>
    /// Shows the audio-on button if any of the three players is unmuted, and the audio-off button
    /// only when all three are muted. If any player is missing, the buttons are left as they were.
    /// </summary>
    private void CheckAudioIfAudioPlayersAreMuted()
    {
        if (AudioProvider.BackgroundMusicPlayer == null ||
            AudioProvider.VoicePlayer == null ||
            AudioProvider.SoundPlayer == null)
        {
            return;
        }

        if (AudioProvider.BackgroundMusicPlayer.IsMute == false ||
            AudioProvider.VoicePlayer.IsMute == false ||
            AudioProvider.SoundPlayer.IsMute == false)
        {
            audioOnButton.gameObject.SetActive(true);
            audioOffButton.gameObject.SetActive(false);
        }
        else
        {
            audioOffButton.gameObject.SetActive(true);
            audioOnButton.gameObject.SetActive(false);
        }
    }
}
