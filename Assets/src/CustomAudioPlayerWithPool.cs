/*
 * Plays AudioClips, looked up by id through Holder.ResourceLoader or passed directly, on the
 * AudioSources in the inherited audioPlayers list. Play takes the first source that is not
 * playing, and when all are busy it adds a new AudioSource that copies mute, loop and volume from
 * the first one. Pause clears the clip of every idle source so that UnPause calls Play only on the
 * sources that were paused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CustomAudioPlayerWithPool : AudioPlayerWithPull
{
	private AudioClip GetClip(string soundId)
	{
		return Holder.ResourceLoader.GetAudio(soundId);
	}


	/// <summary>
	/// Returns false without playing anything when the id resolves to no clip.
	/// </summary>
	public bool PlaySound(string soundId, bool loop = false, float delay = 0f, bool duplicateSound = false)
	{
		AudioClip clip = GetClip(soundId);
		if (clip == null)
		{
			return false;
		}
		Play(clip, loop, delay, duplicateSound);

		return true;
	}

	public bool PlaySound(AudioClip audioClip, bool loop = false, float delay = 0f, bool duplicateSound = false)
	{
		if (audioClip == null)
			return false;

		Play(audioClip, loop, delay, duplicateSound);

		return true;
	}

	public void StopPlaying(AudioClip clip)
	{
		Stop(clip);
	}

	public void StopPlaying(string soundId)
	{
		if (string.IsNullOrEmpty(soundId))
			return;
		AudioClip clip = GetClip(soundId);
		Stop(clip);
	}

	public override void Pause()
	{
		foreach (AudioSource player in this.audioPlayers)
		{
			if (player.isPlaying)
			{
				player.Pause();
			}
			else
			{
				player.clip = null;
			}
		}
	}

	public void UnPause()
	{
		foreach (AudioSource player in this.audioPlayers)
		{
			if (player.clip != null)
			{
				player.Play();
			}
		}
	}

	protected void Play(AudioClip clip, bool isLoop, float delay = 0f, bool duplicateSound = false)
	{
		foreach (AudioSource player in this.audioPlayers)
		{
			if (player == null || player.isPlaying)
			{
				continue;
			}

			// An idle source already holding this clip, with duplicateSound false, starts at once,
			// ignoring delay and keeping its previous loop setting.
			if (player.clip != clip || duplicateSound)
			{
				player.clip = clip;
				player.loop = isLoop;
				this.PlayDelayed(player, delay);
			}
			else
			{
				player.Play();
			}

			// Each call uses one source.
			return;
		}

		// Growing the pool reads audioPlayers[0], so the list must hold at least one source.
		AudioSource audioSource = base.gameObject.AddComponent<AudioSource>();
		audioSource.mute = audioPlayers[0].mute;
		audioSource.loop = audioPlayers[0].loop;
		audioSource.volume = audioPlayers[0].volume;
		this.audioPlayers.Add(audioSource);

		audioSource.clip = clip;
		audioSource.loop = isLoop;
		this.PlayDelayed(audioSource, delay);
	}

	/// <summary>
	/// Only sources playing this clip are stopped; sources whose isPlaying is false are left alone.
	/// </summary>
	protected void Stop(AudioClip clip)
	{
		if (clip == null)
			return;

		IEnumerable<AudioSource> players = 
			(from player in audioPlayers
			where player.clip == clip && player.isPlaying
			select player);

		foreach (AudioSource player in players)
		{
			player.Stop();
		}
	}
}
