/*
 * Toggles mute on the sound and music players from AudioProvider and keeps each button's state
 * label in step. Show sets the labels right away when both players exist. Otherwise a coroutine
 * polls each frame until both are set, then sets the labels.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Velnezo.StandAloneGames.GUI.Settigns
{
    public class SettingsPanel : MonoBehaviour, IPanel<SettingsData>
    {
        [SerializeField] private AnimatedButtonWithPlayer soundButton;
        [SerializeField] private AnimatedButtonWithPlayer musicButton;
        [SerializeField] private LanguagePanel languagePanel;

        private void Awake()
        {
            soundButton.SetOnClick(OnSoundButtonClicked);
            musicButton.SetOnClick(OnMusicButtonClicked);
        }

        public void Show(SettingsData target)
        {
            if (AudioProvider.SoundPlayer == null || AudioProvider.BackgroundMusicPlayer == null)
            {
                StopCoroutine("WaitUntilPlayerWillBeSetted");
                StartCoroutine(WaitUntilPlayerWillBeSetted());
                return;
            }

            SetSoundButtonAnimationLabel(AudioProvider.SoundPlayer.IsMute);
            SetMusicButtonAnimationLabel(AudioProvider.BackgroundMusicPlayer.IsMute);
        }

        public void Hide()
        {
        }

        private void OnSoundButtonClicked(GameObject sender, EventArgs args)
        {
            // The label takes the state after the toggle: IsMute false gives "Sound off", then
            // IsMute becomes true.
            SetSoundButtonAnimationLabel(!AudioProvider.SoundPlayer.IsMute);
            AudioProvider.SoundPlayer.IsMute = !AudioProvider.SoundPlayer.IsMute;
        }

        private void OnMusicButtonClicked(GameObject sender, EventArgs args)
        {
            // Same order as the sound button: set the label from the toggled value, then toggle.
            SetMusicButtonAnimationLabel(!AudioProvider.BackgroundMusicPlayer.IsMute);
            AudioProvider.BackgroundMusicPlayer.IsMute = !AudioProvider.BackgroundMusicPlayer.IsMute;
        }

        private IEnumerator WaitUntilPlayerWillBeSetted()
        {
            // Both players are required, since the labels read each one's IsMute.
            while (AudioProvider.SoundPlayer == null || AudioProvider.BackgroundMusicPlayer == null)
                yield return null;

            SetSoundButtonAnimationLabel(AudioProvider.SoundPlayer.IsMute);
            SetMusicButtonAnimationLabel(AudioProvider.BackgroundMusicPlayer.IsMute);
        }

        private void SetSoundButtonAnimationLabel(bool isMuted)
        {
            soundButton.ChangeState(isMuted ? "Sound off" : "Sound on");
        }

        private void SetMusicButtonAnimationLabel(bool isMuted)
        {
            musicButton.ChangeState(isMuted ? "Music off" : "Music on");
        }
    }
}
