/*
 * Describes a sound player that is set up once with a name and then plays clips by id or by
 * resource path. It has volume, mute, loop, fade and pause controls, and raises mute changes
 * through OnMute.
 */
using System;

public interface IAudioBase
{
    event Action<bool> OnMute;
    void Init(string playerName);
    float Volume { get; set; }
    bool IsPlaying { get; }
    bool IsMute { get; set; }
    bool IsLoop { get; set; }
    void FadeVolume(float fadeTime, float targetVolume);
    bool PlaySound(string soundId, float delay = 0.0f);
    void StopSound(string soundId);
    void PlayStaticSound(string resourcePath, bool isLoop = false);
    void StopAllSounds();
    float GetSoundDuration(string soundId);
    void Pause();
    void Unpause();
    void PlaySoundWithDelay(string soundId);
}
