/*
 * Drives the in-level overlay by switching between four display states (normal play, pause panel,
 * win screen, everything hidden) and turning the child HUD, the pause panel and the win viewer on
 * or off to match. Button and menu events are wired once in Awake and removed in OnDestroy. The
 * level's state and pause events are attached in Init, which needs LevelLogic.Instance to exist.
 * Pause requests from the pause button, the mediator's action handler or loss of application focus
 * all go through OnPauseNeeded to LevelLogic, and LevelLogic's PauseChanged callback is what shows
 * or hides the pause panel.
 */
using System;
using Braredex.AppServer;
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UI = UnityEngine.UI;
using Braredex.Localization;
using Velnezo.StandAloneGames.GUI;
using Velnezo.StandAloneGames.Other;
using UnityEngine;

namespace Velnezo.StandAloneGames.GUI.Level
{
    public class StandaloneLevelGUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject childObjects;

        [SerializeField]
        private WinViewer winViewer;

        [SerializeField]
        private StandalonePauseLevel pausePanel;

        [SerializeField]
        private AnimatedRoundButton pauseButton;

        [SerializeField]
        private UI.Button winGameButton;

        /// <summary>
        /// Captured in Init and passed to the content check on play-again, so a replay uses the
        /// language the level started with even if the language changed in between.
        /// </summary>
        private Localization.Language languageOnStart;

        private enum LevelGuiStates
        {
            Normal,
            Pause,
            Win,
            Sleep
        }

        private void Awake()
        {
            SubscribeOnMainEvents();
            pauseButton.SetOnClick(OnPauseButton);
            winGameButton.onClick.AddListener(OnWinButtonClicked);
        }

        private void Start()
        {
            // Everything stays hidden until Init switches to Normal; the win button is hidden
            // separately because no display state touches it.
            ManageObjectsActivityByState(LevelGuiStates.Sleep);
            winGameButton.gameObject.SetActive(false);
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Losing focus pauses only while a card is being played; other level states, or no
            // LevelLogic instance, are left as they are.
            if (!focusStatus && LevelLogic.Instance != null)
            {
                if (LevelLogic.Instance.LevelState == LevelState.CardPlaying)
                    OnPauseNeeded();
            }
        }

        private void OnDestroy()
        {
            UnsubsribeOnButtonsEvents();
        }

        public void Init(bool isContinues)
        {
            languageOnStart = Localization.CurrentLanguage;
            // Removing before adding keeps the handlers from doubling when Init runs more than
            // once against the same LevelLogic.
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
            LevelLogic.Instance.PauseChanged -= OnPauseChanged;
            LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
            LevelLogic.Instance.PauseChanged += OnPauseChanged;
            // Clears any pause left over from before, then shows the HUD.
            LevelLogic.Instance.SetPause(false, false);
            ManageObjectsActivityByState(LevelGuiStates.Normal);
        }

        private void SubscribeOnMainEvents()
        {
            StandaloneMainStorage.Instance.MenuLevelMediator.ActionHandler.Paused += OnPauseNeeded;
            pausePanel.ResumeClicked += OnResumeClicked;
            pausePanel.RestartClicked += OnRestartClicked;
            pausePanel.ExitClicked += OnExitClicked;
            winViewer.PlayButtonClicked += OnPlayAgainClicked;
            winViewer.MainMenuButtonClicked += OnExitClicked;
        }

        private void UnsubsribeOnButtonsEvents()
        {
            StandaloneMainStorage.Instance.MenuLevelMediator.ActionHandler.Paused -= OnPauseNeeded;
            pausePanel.ResumeClicked -= OnResumeClicked;
            pausePanel.RestartClicked -= OnRestartClicked;
            pausePanel.ExitClicked -= OnExitClicked;
            winViewer.PlayButtonClicked -= OnPlayAgainClicked;
            winViewer.MainMenuButtonClicked -= OnExitClicked;
        }
        private void OnLevelStateChanged(LevelState state)
        {
            // Only the two end-of-card states show the win screen; the handler then unsubscribes
            // itself, so later state changes cannot show it again until Init subscribes it anew.
            if (state != LevelState.NextCard && state != LevelState.FinalScreen) 
                return;
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
            winViewer.Show();
            ManageObjectsActivityByState(LevelGuiStates.Win);
            
        }
        
        private void ManageObjectsActivityByState(LevelGuiStates state)
        {
            switch (state)
            {
                case LevelGuiStates.Normal:
                    childObjects.SetActive(true);
                    winViewer.gameObject.SetActive(false);
                    pausePanel.gameObject.SetActive(false);
                    break;
                case LevelGuiStates.Pause:
                    childObjects.SetActive(false);
                    winViewer.gameObject.SetActive(false);
                    pausePanel.gameObject.SetActive(true);
                    break;
                case LevelGuiStates.Win:
                    childObjects.SetActive(false);
                    winViewer.gameObject.SetActive(true);
                    pausePanel.gameObject.SetActive(false);
                    break;
                case LevelGuiStates.Sleep:
                    childObjects.SetActive(false);
                    winViewer.gameObject.SetActive(false);
                    pausePanel.gameObject.SetActive(false);
                    break;
            }
        }

        private void OnPlayAgainClicked()
        {
            // The score is zeroed before the content check; the GUI goes to Sleep when the content
            // controller reports that an update is needed, otherwise straight back to Normal.
            StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = 0;
            StandaloneMainStorage.Instance.ContentController.CheckContentAndPlay(languageOnStart);
            ManageObjectsActivityByState(StandaloneMainStorage.Instance.ContentController.IsNeedUpdateContent
                ? LevelGuiStates.Sleep
                : LevelGuiStates.Normal);
        }

        private void OnPauseChanged(bool pause)
        {
            ManageObjectsActivityByState(pause ? LevelGuiStates.Pause : LevelGuiStates.Normal);
        }

        private void OnExitClicked()
        {
            // Unsubscribing first means state changes raised while the level closes cannot reopen
            // the win screen.
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
            LevelLogic.Instance.SetPause(false, false);
            LevelLogic.Instance.CloseLevel();
            ManageObjectsActivityByState(LevelGuiStates.Sleep);
            SceneLoader.Instance.LoadScene(
                StandaloneMainStorage.Instance.ApplicationManager.App.NameOfMainMenuScene, "StandaloneGUI", false);
        }

        private void OnResumeClicked()
        {
            LevelLogic.Instance.SetPause(false, false);
        }

        private void OnRestartClicked()
        {
            // The score is reset before the restart so the new run starts from zero.
            StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = 0;
            LevelLogic.Instance.SetPause(false, false);
            LevelLogic.Instance.RestartButtonClick();
        }
        
        private void OnPauseButton(GameObject responder, EventArgs args)
        {
            OnPauseNeeded();
        }

        private void OnPauseNeeded()
        {
            // The null check makes focus loss or an action-handler pause a no-op when no level
            // exists.
            if (LevelLogic.Instance != null)
                LevelLogic.Instance.SetPause(true, false);
        }

        private void OnWinButtonClicked()
        {
            // Reports the first CardComponent found in the scene as solved; with none present the
            // click does nothing.
            var cardComponent = FindObjectOfType<CardComponent>();
            
            if (cardComponent != null)
            {
                cardComponent.OnCardSuccess();
            }
        }
    }
}
