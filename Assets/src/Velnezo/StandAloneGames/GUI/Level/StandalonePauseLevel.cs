/*
 * Runs the pause menu's five animated buttons. Each time the panel is enabled it sets their
 * starting labels, with the sound and music labels reflecting the current mute flags, then plays
 * every button's intro animation and a pause sound. Click handlers are attached only after all
 * five animations report finishing, and OnDisable resets the buttons and removes the handlers, so
 * clicks are ignored until each showing's animations end. Resume, restart and exit are passed
 * outward as events, while the sound and music buttons toggle the mute flags of AudioProvider's
 * players directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braredex.AppServer;
using Braredex.SWF;
using Velnezo.StandAloneGames.Other;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Velnezo.StandAloneGames.GUI.Level
{
    public class StandalonePauseLevel : MonoBehaviour
    {
        private const string PAUSE_SOUND_PATH = "_resources/sounds/PausePanelStart";

        [SerializeField]
        private AnimatedButtonWithPlayer playButton;

        [SerializeField]
        private AnimatedButtonWithPlayer menuButton;

        [SerializeField]
        private AnimatedButtonWithPlayer soundButton;

        [SerializeField]
        private AnimatedButtonWithPlayer musicButton;

        [SerializeField]
        private AnimatedButtonWithPlayer restartButton;

        [SerializeField]
        private Image fader;

        public event Action ResumeClicked = () => {};
        public event Action RestartClicked = () => {};
        public event Action ExitClicked = () => {};

        /// <summary>
        /// Fixed list of all five buttons, filled once in Awake and used for subscribing, sorting
        /// and resetting.
        /// </summary>
        private readonly List<AnimatedButtonWithPlayer> animatedButtons = new List<AnimatedButtonWithPlayer>();
        /// <summary>
        /// Buttons whose intro animation has not finished yet in the current showing; refilled from
        /// animatedButtons on every enable.
        /// </summary>
        private readonly List<AnimatedButtonWithPlayer> tempButtons = new List<AnimatedButtonWithPlayer>();

        /// <summary>
        /// Set only while a resume, exit or restart event is being raised, so a click on one of
        /// those buttons during that call is ignored.
        /// </summary>
        private bool isLocked;
        
        private void Awake()
        {
            animatedButtons.Add(playButton);
            animatedButtons.Add(menuButton);
            animatedButtons.Add(soundButton);
            animatedButtons.Add(musicButton);
            animatedButtons.Add(restartButton);
        }

        private void OnEnable()
        {
            tempButtons.Clear();
            tempButtons.AddRange(animatedButtons);

            playButton.SetLabel("Play start");
            menuButton.SetLabel("Main menu start");
            restartButton.SetLabel("Restart start");
            soundButton.SetLabel(AudioProvider.SoundPlayer.IsMute ? "Sound off start" : "Sound on start");
            musicButton.SetLabel(AudioProvider.BackgroundMusicPlayer.IsMute ? "Music off start" : "Music on start");

            foreach (AnimatedButtonWithPlayer animatedButtonWithPlayer in animatedButtons)
            {
                animatedButtonWithPlayer.AnimationFinished += OnButtonsAnimationsFinished;
            }
            PlayButtonsAnimations();
            AudioProvider.SoundPlayer.PlayStaticSound(PAUSE_SOUND_PATH, false);
            // Calls Costil by name after 0.1 seconds to apply the sound and music labels a second
            // time; renaming the method would break this call without a compile error.
            Invoke("Costil", 0.1f);
        }
        
        private void Costil()
        {
            soundButton.SetLabel(AudioProvider.SoundPlayer.IsMute ? "Sound off start" : "Sound on start");
            musicButton.SetLabel(AudioProvider.BackgroundMusicPlayer.IsMute ? "Music off start" : "Music on start");
        }
        
        private void PlayButtonsAnimations()
        {
            playButton.PlayAnimation();
            menuButton.PlayAnimation();
            restartButton.PlayAnimation();
            soundButton.PlayAnimation();
            musicButton.PlayAnimation();
        }

        private void Start()
        {
            foreach (AnimatedButtonWithPlayer button in animatedButtons)
            {
                button.SetSortingOrder(1);
            }
        }

        private void OnDisable()
        {
        foreach (AnimatedButtonWithPlayer animatedButtonWithPlayer in animatedButtons)
            {
                // Resetting and clearing the click handlers here means the next enable starts with
                // unresponsive buttons until their animations finish again.
                animatedButtonWithPlayer.Reset();
                animatedButtonWithPlayer.SetOnClick(null);
            }
        }

        private void OnButtonsAnimationsFinished(AnimatedButtonWithPlayer animatedButtonWithPlayer)
        {
            // Example: after four of the five buttons finish, one remains in the list; when the
            // fifth reports, the list is empty and the handlers are attached.
            tempButtons.Remove(animatedButtonWithPlayer);

            if (!tempButtons.Any())
            {
                PrepareButtons();
            }
        }

        private void PrepareButtons()
        {
            playButton.SetOnClick(OnPlayButton);
            menuButton.SetOnClick(OnMenuButton);
            soundButton.SetOnClick(OnSoundButton);
            musicButton.SetOnClick(OnMusicButton);
            restartButton.SetOnClick(OnRestartButton);

            isLocked = false;
        }

        private void OnPlayButton(GameObject responder, EventArgs args)
        {
            if(isLocked)
                return;
            isLocked = true;
            ResumeClicked.InvokeSelf();
            isLocked = false;
        }

        private void OnMenuButton(GameObject responder, EventArgs args)
        {
            if(isLocked)
                return;
            isLocked = true;
            ExitClicked.InvokeSelf();
            isLocked = false;
        }

        private void OnSoundButton(GameObject responder, EventArgs args)
        {
            if (AudioProvider.SoundPlayer == null)
            {
                Debug.LogError("SoundPlayer is null");
                return;
            }

            // The label names the state the button moves to, computed before the flag flips: while
            // sound is on it shows "Sound off", and then IsMute becomes true.
            soundButton.ChangeState(!AudioProvider.SoundPlayer.IsMute ? "Sound off" : "Sound on");
            AudioProvider.SoundPlayer.IsMute = !AudioProvider.SoundPlayer.IsMute;
        }

        private void OnMusicButton(GameObject responder, EventArgs args)
        {
            if (AudioProvider.BackgroundMusicPlayer == null)
            {
                Debug.LogError("BackgroundMusicPlayer is null");
                return;
            }

            // Same order as the sound button: the new label is chosen from the old mute flag, then
            // the flag is inverted.
            musicButton.ChangeState(!AudioProvider.BackgroundMusicPlayer.IsMute ? "Music off" : "Music on");
                AudioProvider.BackgroundMusicPlayer.IsMute = !AudioProvider.BackgroundMusicPlayer.IsMute;
        }

        private void OnRestartButton(GameObject responder, EventArgs args)
        {
            if(isLocked)
                return;
            isLocked = true;
            RestartClicked.InvokeSelf();
            isLocked = false;
        }
    }
}
