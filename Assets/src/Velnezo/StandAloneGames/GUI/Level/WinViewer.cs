/*
 * Shows the end-of-level screen. Show fills the localized texts and the current and best scores,
 * plays the final-screen animation with its scale-in and a sound, and keeps the play button
 * disabled until the Scaler reports completion. That completion callback switches the animation to
 * a looping idle label, enables play and starts the main-menu music loop. The scroll panel, main
 * menu button and animation object follow this component's own enable state. The "new" image is
 * shown through the output mediator's HighScoreChanged event, and both button clicks stop
 * background music before raising their events.
 */
using System;
using Braredex.Localization;
using Braredex.SWF;
using UnityEngine;
using UnityEngine.UI;
using Velnezo.StandAloneGames.MainLogic;
using Velnezo.StandAloneGames.Model;
using Velnezo.StandAloneGames.Other;

namespace Velnezo.StandAloneGames.GUI.Level
{
    public class WinViewer : MonoBehaviour
    {
        private const string WIN_ANIMATION_PATH = "_resources/Final_Screen.swf";
        private const string FINAL_SCREEN_SOUND_PATH = "_resources/sounds/FinalScreenStart";
        private const string MAIN_MENU_SOUND_PATH = "_resources/sounds/MainMenuLoop";

        private const string WIN_ANIMATION_LABEL_IDLE = "idle";

        [SerializeField]
        private AnimatedButton playButton;

        [SerializeField]
        private TextSettingsComponent currentScoreUi;

        [SerializeField]
        private TextSettingsComponent currentScoreHeaderUi;

        [SerializeField]
        private TextSettingsComponent highScoreUi;

        [SerializeField]
        private TextSettingsComponent highScoreHeaderUi;

        [SerializeField]
        private TextSettingsComponent congratulationsUi;

        [SerializeField]
        private ImageSettingComponent newText;

        [SerializeField]
        private AnimatedButton mainMenuButton;

        [SerializeField]
        private AnimationPlayer animationPlayer;
        
        [SerializeField]
        private Image animationImage;

        [SerializeField]
        private Transform scrollPanel;

        public event Action PlayButtonClicked = () => { };
        public event Action MainMenuButtonClicked = () => { };

        /// <summary>
        /// Cached from the animation player in Awake; its ScaleCompleted event is what ends the
        /// intro phase.
        /// </summary>
        private Scaler animationScaler;

        private Mover scrollPanelMover;
        private Mover mainMenuMover;

        private void Awake()
        {
            animationPlayer.IsLooped = false;
            animationPlayer.IsPlaying = false;

            playButton.SetOnClick(OnPlayButtonClicked);
            mainMenuButton.SetOnClick(OnMainMenuButtonClicked);

            animationScaler = animationPlayer.GetComponent<Scaler>();
            scrollPanelMover = scrollPanel.GetComponent<Mover>();
            mainMenuMover = mainMenuButton.GetComponent<Mover>();

            mainMenuButton.GetComponent<Braredex.SWF.AnimationPlayer>().SortingOrder = 1;

            // Subscribed in Awake rather than OnEnable, so the new-record image can be turned on
            // whenever the high-score getter raises the event; removed only in OnDestroy.
            StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.HighScoreChanged += OnHighScoreChanged;
            Localization.LanguageChanged += OnLanguageChanged;
        }

        private void Start()
        {
            ResetMovers();
            newText.gameObject.SetActive(false);
            // Loads the final-screen asset from Resources once, at the idle label; Awake has
            // already set the player to not loop and not play.
            animationPlayer.SetData(Resources.Load<FileAsset>(WIN_ANIMATION_PATH), WIN_ANIMATION_LABEL_IDLE);
        }

        private void OnEnable()
        {
            scrollPanel.gameObject.SetActive(true);
            mainMenuButton.gameObject.SetActive(true);
            animationPlayer.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            scrollPanel.gameObject.SetActive(false);
            mainMenuButton.gameObject.SetActive(false);
            animationPlayer.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.HighScoreChanged -= OnHighScoreChanged;
            Localization.LanguageChanged -= OnLanguageChanged;
        }

        public void Show()
        {
            ConfigurateUIelements();
            // Reading HighScore here may raise HighScoreChanged and show the new image; this has
            // to come after ConfigurateUIelements, which hides that image, or a new record would
            // be hidden again.
            currentScoreUi.SetTextDirectly(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores.ToString());
            highScoreUi.SetTextDirectly(StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.HighScore.ToString());
            // Stays off until OnScaleCompleted, so play-again cannot be pressed during the intro.
            playButton.Interactable = false;
            PlayAnimations();
            AudioProvider.SoundPlayer.PlayStaticSound(FINAL_SCREEN_SOUND_PATH, false);
        }

        private void ResetMovers()
        {
            scrollPanelMover.Reset();
            mainMenuMover.Reset();
        }

        private void ConfigurateUIelements()
        {
            newText.Configurage("newImage");
            currentScoreUi.Configurate("currentScore");
            currentScoreHeaderUi.Configurate("currentScoreHeader");
            highScoreUi.Configurate("highScore");
            highScoreHeaderUi.Configurate("highScoreHeader");
            playButton.GetComponent<ImageSettingComponent>().Configurage("playButton");

            ManageLanguage(Localization.CurrentLanguage);

            congratulationsUi.Configurate("congratulations");
            // Hidden on every Show; OnHighScoreChanged can turn it back on afterwards.
            newText.gameObject.SetActive(false);
        }

        private void OnHighScoreChanged()
        {
            newText.gameObject.SetActive(true);
        }
        
        
        private void PlayAnimations()
        {
            animationPlayer.Play();
            // Removing first keeps a single handler when Show runs several times.
            animationScaler.ScaleCompleted -= OnScaleCompleted;
            animationScaler.ScaleCompleted += OnScaleCompleted;
            animationScaler.StartScale();

            scrollPanelMover.CanMove = true;
            mainMenuMover.CanMove = true;
        }

        private void ManageLanguage(Localization.Language lang)
        {
            // Japanese gets a smaller header font, 22 instead of the 36 used for every other
            // language.
            highScoreHeaderUi.SetFontSizeDirectly((lang == Localization.Language.Ja) ? 22 : 36);
        }

        private void OnLanguageChanged(Localization.Language lang)
        {
            ManageLanguage(lang);
        }

        private void OnScaleCompleted()
        {
            // Switches from the one-shot intro to the looping idle label.
            animationPlayer.LabelName = WIN_ANIMATION_LABEL_IDLE;
            animationPlayer.IsLooped = true;
            animationPlayer.Play();
            playButton.Interactable = true;
            AudioProvider.BackgroundMusicPlayer.PlayStaticSound(MAIN_MENU_SOUND_PATH, true);
        }

        private void OnPlayButtonClicked(GameObject sender, EventArgs args)
        {
            AudioProvider.BackgroundMusicPlayer.StopAllSounds();
            PlayButtonClicked.InvokeSelf();
            // Resetting the movers after raising the event readies them for the next Show, whose
            // PlayAnimations sets CanMove again.
            ResetMovers();
        }

        private void OnMainMenuButtonClicked(GameObject sender, EventArgs args)
        {
            AudioProvider.BackgroundMusicPlayer.StopAllSounds();
            MainMenuButtonClicked.InvokeSelf();
        }
    }
}
