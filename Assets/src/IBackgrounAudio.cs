/*
 * Adds shuffled playback of a given list of sounds to the base sound contract.
 */
using System.Collections.Generic;

public interface IBackgrounAudio : IAudioBase
{
    void PlayMusicShuffle(List<string> sounds);
}
