/*
 * Plays a level's sounds by name, using the "sounds" template object to map names to sound ids. It
 * also starts the level's background music from the "backgroundSounds" object. Everything is set
 * up in Awake, so a LevelFactory with its card must already be on the same GameObject. Level state
 * changes drive pausing, resuming, and a full stop on reload; after a reload, playback calls do
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StandAloneSoundPlayerComponent : BaseComponent
{
    protected CustomAudioPlayerWithPool audioPlayer;
    protected IBackgrounAudio backgroundMusicPlayer;
    private LevelFactory levelFactory;
    private ObjectWithStates soundObjectWithStates;
    private GameObject soundRootGO;

    private Dictionary<string, string> soundIds = new Dictionary<string, string>();

    private float backgroundSoundsVolume = 0.5f;
    
    /// <summary>
    /// Read only in Awake, so setting it after AddComponent does not change the music already
    /// started.
    /// </summary>
    public bool ChooseOneRandomBackSound = false;
    
    public StandAloneSoundPlayerComponent()
    {
    }

    private void Awake()
    {
        levelFactory = gameObject.GetComponent<LevelFactory>();
        // Background music is started first and does not depend on the "sounds" object, so a level
        // without sound effects still gets music.
        InitBackgroundPlayer();
        InitSoundPlayer();
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    private void OnDestroy()
    {
        if (LevelLogic.Instance != null)
        {
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        }
    }

    private void InitSoundPlayer()
    {
        soundObjectWithStates = levelFactory.GetObjectSettings("sounds", 0);
        if (soundObjectWithStates == null)
        {
            Debug.Log("StandAloneSoundPlayerComponent error! Scenario doesn't have object named \"sounds\"!");
            return;
        }

        soundRootGO = new GameObject("StandAloneAudioPlayer");
        soundRootGO.transform.parent = transform;
        audioPlayer = soundRootGO.AddComponent<CustomAudioPlayerWithPool>();
        audioPlayer.Init("SoundPlayer");
        // Mute follows the global sound player's state at this moment, and PauseSounds and UnPause
        // copy it again.
        audioPlayer.IsMute = AudioProvider.SoundPlayer.IsMute;
    }

    private void InitBackgroundPlayer()
    {
        List<string> backSounds = new List<string>();
        ObjectWithStates backSoundObjectWithStates = levelFactory.GetObjectSettings("backgroundSounds", 0);
        if (backSoundObjectWithStates == null)
        {
            Debug.Log("StandAloneSoundPlayerComponent error! Scenario doesn't have object named \"backgroundSounds\"! No background themes will be played.");
            return;
        }
        foreach (StateResources state in backSoundObjectWithStates.states)
        {
            backSounds.Add(state.sound);
        }

        if (ChooseOneRandomBackSound)
        {
            // Random.Range with ints excludes the upper bound, so any of the listed tracks can be
            // chosen.
            string backSound = backSounds[UnityEngine.Random.Range(0, backSounds.Count)];
            backSounds = new List<string> { backSound };
        }

        AudioProvider.BackgroundMusicPlayer.PlayMusicShuffle(backSounds);
        AudioProvider.BackgroundMusicPlayer.Volume = backgroundSoundsVolume;
    }

    public string GetSoundId(string soundName)
    {
        if (soundObjectWithStates == null)
        {
            Debug.LogError("StandAloneSoundPlayerComponent error! Scenario doesn't have object named \"sounds\"!");
            return string.Empty;
        }

        // Names that are found are cached. Unknown names return an empty id and are not cached, so
        // they are looked up again on every call.
        if (!soundIds.ContainsKey(soundName))
        {
            StateResources sounds = soundObjectWithStates.states.ToList().Find(c => c.name == soundName);
            if (sounds == null)
            {
                return string.Empty;
            }
            string id = sounds.sound;
            soundIds.Add(soundName, id);
        }

        return soundIds[soundName];
    }

    public void SetBackgroundSoundsVolume(float newVol)
    {
        // Values are clamped to 0..1; for example, 1.4 becomes 1.
        backgroundSoundsVolume = Mathf.Clamp(newVol, 0, 1f);
        AudioProvider.BackgroundMusicPlayer.Volume = backgroundSoundsVolume;
    }

    public void Play(string soundName, bool loop = false, float delay = 0f, bool duplicateSound = false)
    {
        if (audioPlayer != null)
        {
            // An unknown name reaches the pooled player as an empty id.
            audioPlayer.PlaySound(GetSoundId(soundName), loop, delay, duplicateSound);
        }
    }

    public void Play(AudioClip clip, bool loop = false, float delay = 0, bool duplicateSound = false)
    {
        if (audioPlayer != null)
        {
            audioPlayer.PlaySound(clip, loop, delay, duplicateSound);
        }
    }

    public void StopPlaying(string soundName)
    {
        if (audioPlayer != null)
        {
            audioPlayer.StopPlaying(GetSoundId(soundName));
        }
    }

    public void StopPlaying(AudioClip clip)
    {
        if (audioPlayer != null)
        {
            audioPlayer.StopPlaying(clip);
        }
    }

    public void PauseSounds()
    {
        if (audioPlayer != null)
        {
            // Picks up the global mute setting as it is now, before pausing.
            audioPlayer.IsMute = AudioProvider.SoundPlayer.IsMute;
            audioPlayer.Pause();
        }
    }

    public void UnPause()
    {
        if (audioPlayer != null)
        {
            audioPlayer.IsMute = AudioProvider.SoundPlayer.IsMute;
            audioPlayer.UnPause();
        }
    }

    public void StopAllSounds()
    {
        if (audioPlayer != null)
        {
            audioPlayer.StopAllSounds();
        }
    }

    private void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.CardPlaying)
        {
            UnPause();
        }
        if (state == LevelState.CardPaused)
        {
            PauseSounds();
        }
        // Reload stops all sounds and drops the player. Later Play, StopPlaying and pause calls
        // then do nothing, and GetSoundDuration returns 0.
        if (state == LevelState.CardReload)
        {
            if (audioPlayer != null)
            {
                audioPlayer.StopAllSounds();
            }
            if (backgroundMusicPlayer != null)
            {
                backgroundMusicPlayer.StopAllSounds();
                backgroundMusicPlayer = null;
            }
            audioPlayer = null;
        }
    }

    public float GetSoundDuration(string soundName)
    {
        // Returns 0 and logs when the name is unknown or the player is gone.
        var soundId = GetSoundId(soundName);
        if (string.IsNullOrEmpty(soundId))
        {
            Debug.LogError("Attempt to get id of invalid sound name = \"soundName\"");
            return 0;
        }

        if (audioPlayer == null)
        {
            Debug.LogError("audioPlayer is null");
            return 0;
        }
        return audioPlayer.GetSoundDuration(soundId);
    }
}
