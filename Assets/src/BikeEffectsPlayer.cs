/*
 * Drives the bike's audio: a looping engine sound whose clip follows the engine state, one-shot
 * effects through the entity's audio player, and looping background music. Init must run before
 * Start, since Start reads the engine AudioSource that Init adds; Init also hooks the
 * state-changed event and loads three engine clips. Setting CurrenEngineState raises the event
 * only on an actual change, and the handler swaps or pauses the engine clip. Mute follows the
 * shared sound player through its OnMute event, which is unsubscribed on destroy.
 */
using System;
using UnityEngine;

public class BikeEffectsPlayer : MonoBehaviour
{
    /// <summary>
    /// Each value doubles as the audio resource id: its integer is turned into a string for
    /// playback.
    /// </summary>
    public enum BikeEffects
    {
        Afterfail = 40611,
        Fail = 40614,
        Oil = 40617,
        Sand = 40619,
        SandStart = 40620,
        Turn = 40622,
        Springboard = 40623,
        Motor = 40644,
        Car1 = 40610,
        Car2 = 40613,
        Car3 = 40615,
        CarPolice = 40618
    }

    public enum BikeEngineState
    {
        Fail,
        Nitro,
        Normal,
        OnSand,
        Jump
    }

    private const string music = "40717";

    private CustomEntityComponent customEntity;

    private AudioSource engineSoundPlayer;

    private AudioClip normalMotorSound;

    private AudioClip sandMotorSound;

    private AudioClip jumpMotorSound;

    private BikeEffectsPlayer.BikeEngineState currentEngineState;

    public BikeEffectsPlayer.BikeEngineState CurrenEngineState
    {
        get
        {
            return this.currentEngineState;
        }
        set
        {
            // Repeated sets of the same state are dropped, so the clip is not restarted each time.
            if (this.currentEngineState == value)
            {
                return;
            }
            this.currentEngineState = value;
            if (this.engineStateChanged != null)
            {
                this.engineStateChanged(this.currentEngineState);
            }
        }
    }

    private event Action<BikeEffectsPlayer.BikeEngineState> engineStateChanged;

    public void Init(CustomEntityComponent customEntity)
    {
        this.customEntity = customEntity;
        this.engineStateChanged += this.OnEngineStateChanged;
        AudioProvider.SoundPlayer.Volume = 0.7f;
        this.engineSoundPlayer = base.gameObject.AddComponent<AudioSource>();
        this.engineSoundPlayer.loop = true;
        this.engineSoundPlayer.volume = 0.7f;
        // These ids equal the enum values Motor, Sand and Springboard.
        this.normalMotorSound = Holder.ResourceLoader.GetAudio(40644.ToString());
        this.sandMotorSound = Holder.ResourceLoader.GetAudio(40619.ToString());
        this.jumpMotorSound = Holder.ResourceLoader.GetAudio(40623.ToString());
    }

    private void Start()
    {
        AudioProvider.BackgroundMusicPlayer.Volume = 1f;
        AudioProvider.BackgroundMusicPlayer.IsLoop = true;
        AudioProvider.BackgroundMusicPlayer.PlaySound(BikeEffectsPlayer.music, 0f);
        this.engineSoundPlayer.mute = AudioProvider.SoundPlayer.IsMute;
        AudioProvider.SoundPlayer.OnMute += this.OnMute;
    }

    private void OnDestroy()
    {
        AudioProvider.SoundPlayer.OnMute -= this.OnMute;
    }

    private void OnMute(bool value)
    {
        if (this.engineSoundPlayer != null)
        {
            this.engineSoundPlayer.mute = value;
        }
    }

    public void Pause()
    {
        this.engineSoundPlayer.Pause();
    }

    public void Unpause()
    {
        this.engineSoundPlayer.UnPause();
        // Mute is re-read in case it was toggled while the engine sound was paused.
        this.engineSoundPlayer.mute = AudioProvider.SoundPlayer.IsMute;
    }

    public void PlayBikeEffect(BikeEffectsPlayer.BikeEffects effect)
    {
        this.customEntity.audioPlayer.Play(((int)effect).ToString(), false);
    }

    public void CarEffect()
    {
        int soundId = 0;
        // The integer Range excludes its upper bound, so this picks 1, 2 or 3, the ids of Car1,
        // Car2 and Car3.
        switch (UnityEngine.Random.Range(1, 4))
        {
            case 1:
                soundId = 40610;
                break;
            case 2:
                soundId = 40613;
                break;
            case 3:
                soundId = 40615;
                break;
        }
        this.customEntity.audioPlayer.Play(soundId.ToString(), false);
    }

    private void OnEngineStateChanged(BikeEffectsPlayer.BikeEngineState state)
    {
        // The field is already updated when this returns, so a change made while paused is not
        // replayed later unless the state changes again.
        if (BikeLogic.Instance.IsPaused)
        {
            return;
        }
        switch (state)
        {
            case BikeEffectsPlayer.BikeEngineState.Fail:
                // Fail pauses rather than stops, so Unpause resumes the same clip.
                this.engineSoundPlayer.Pause();
                break;
            // Nitro shares the normal motor clip.
            case BikeEffectsPlayer.BikeEngineState.Nitro:
                this.engineSoundPlayer.clip = this.normalMotorSound;
                this.engineSoundPlayer.Play();
                break;
            case BikeEffectsPlayer.BikeEngineState.Normal:
                this.engineSoundPlayer.clip = this.normalMotorSound;
                this.engineSoundPlayer.Play();
                break;
            case BikeEffectsPlayer.BikeEngineState.Jump:
                this.engineSoundPlayer.clip = this.jumpMotorSound;
                this.engineSoundPlayer.Play();
                break;
            case BikeEffectsPlayer.BikeEngineState.OnSand:
                this.engineSoundPlayer.clip = this.sandMotorSound;
                this.engineSoundPlayer.Play();
                break;
        }
    }
}
