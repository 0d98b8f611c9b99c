using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sound player over a pool of AudioSources on its object: a free source plays each sound, and a
/// new source is added when all are busy. Mute, volume and loop apply to every source. The mute
/// state is kept in PlayerPrefs under the player's name.
/// </summary>
public class AudioPlayerWithPull : MonoBehaviour, IBackgrounAudio
{
	protected List<AudioSource> audioPlayers = new List<AudioSource>();

	private string playerName;
	private bool isMute;
	private bool isLoop;
	private float volume = 1f;
	private List<string> shuffleSounds;
	private int shuffleIndex;
	private int fadeId;

	public event Action<bool> OnMute;

	protected virtual void Awake()
	{
		audioPlayers.AddRange(GetComponents<AudioSource>());
		if (audioPlayers.Count == 0)
		{
			audioPlayers.Add(gameObject.AddComponent<AudioSource>());
		}
		if (AudioProvider.TakeSlot(this))
		{
			Init(name);
			DontDestroyOnLoad(transform.root.gameObject);
		}
	}

	public void Init(string playerName)
	{
		this.playerName = playerName;
		IsMute = PlayerPrefs.GetInt(playerName + "Mute", 0) == 1;
	}

	public float Volume
	{
		get { return volume; }
		set
		{
			fadeId++;
			SetVolume(value);
		}
	}

	private void SetVolume(float value)
	{
		volume = value;
		foreach (AudioSource player in audioPlayers)
		{
			player.volume = value;
		}
	}

	public bool IsPlaying
	{
		get { return audioPlayers.Exists(player => player.isPlaying); }
	}

	public bool IsMute
	{
		get { return isMute; }
		set
		{
			isMute = value;
			foreach (AudioSource player in audioPlayers)
			{
				player.mute = value;
			}
			if (playerName != null)
			{
				PlayerPrefs.SetInt(playerName + "Mute", value ? 1 : 0);
			}
			OnMute.InvokeSelf(value);
		}
	}

	public bool IsLoop
	{
		get { return isLoop; }
		set
		{
			isLoop = value;
			foreach (AudioSource player in audioPlayers)
			{
				player.loop = value;
			}
		}
	}

	/// <summary>
	/// Moves the volume to the target over fadeTime seconds; setting Volume or a new fade ends it.
	/// </summary>
	public void FadeVolume(float fadeTime, float targetVolume)
	{
		StartCoroutine(Fade(++fadeId, fadeTime, targetVolume));
	}

	private IEnumerator Fade(int id, float fadeTime, float targetVolume)
	{
		float startVolume = volume;
		for (float time = 0f; time < fadeTime && id == fadeId; time += Time.deltaTime)
		{
			SetVolume(Mathf.Lerp(startVolume, targetVolume, time / fadeTime));
			yield return null;
		}
		if (id == fadeId)
		{
			SetVolume(targetVolume);
		}
	}

	/// <summary>
	/// Plays a downloaded sound by its media id; false when it is not loaded.
	/// </summary>
	public bool PlaySound(string soundId, float delay = 0f)
	{
		AudioClip clip = Holder.ResourceLoader.GetAudio(soundId);
		if (clip == null)
		{
			return false;
		}
		PlayClip(clip, isLoop, delay);
		return true;
	}

	public void PlaySoundWithDelay(string soundId)
	{
		PlaySound(soundId, 0f);
	}

	public void StopSound(string soundId)
	{
		AudioClip clip = Holder.ResourceLoader.GetAudio(soundId);
		foreach (AudioSource player in audioPlayers)
		{
			if (clip != null && player.clip == clip)
			{
				player.Stop();
			}
		}
	}

	/// <summary>
	/// Plays a sound from Resources.
	/// </summary>
	public void PlayStaticSound(string resourcePath, bool isLoop = false)
	{
		AudioClip clip = Resources.Load<AudioClip>(resourcePath);
		if (clip != null)
		{
			PlayClip(clip, isLoop, 0f);
		}
	}

	public void StopAllSounds()
	{
		shuffleSounds = null;
		StopAllCoroutines();
		foreach (AudioSource player in audioPlayers)
		{
			player.Stop();
		}
	}

	public float GetSoundDuration(string soundId)
	{
		AudioClip clip = Holder.ResourceLoader.GetAudio(soundId);
		return clip != null ? clip.length : 0f;
	}

	public virtual void Pause()
	{
		foreach (AudioSource player in audioPlayers)
		{
			player.Pause();
		}
	}

	public void Unpause()
	{
		foreach (AudioSource player in audioPlayers)
		{
			player.UnPause();
		}
	}

	/// <summary>
	/// Plays the sounds one after another in a random order, over and over, until StopAllSounds.
	/// </summary>
	public void PlayMusicShuffle(List<string> sounds)
	{
		StopAllSounds();
		shuffleSounds = new List<string>(sounds);
		shuffleIndex = shuffleSounds.Count;
		StartCoroutine(Shuffle());
	}

	private IEnumerator Shuffle()
	{
		while (shuffleSounds != null && shuffleSounds.Count > 0)
		{
			if (shuffleIndex >= shuffleSounds.Count)
			{
				for (int i = shuffleSounds.Count - 1; i > 0; i--)
				{
					int j = UnityEngine.Random.Range(0, i + 1);
					string sound = shuffleSounds[i];
					shuffleSounds[i] = shuffleSounds[j];
					shuffleSounds[j] = sound;
				}
				shuffleIndex = 0;
			}
			AudioClip clip = Holder.ResourceLoader.GetAudio(shuffleSounds[shuffleIndex++]);
			if (clip == null)
			{
				yield return null;
				continue;
			}
			PlayClip(clip, false, 0f);
			yield return new WaitForSeconds(clip.length);
		}
	}

	protected void PlayDelayed(AudioSource player, float delay)
	{
		if (delay > 0f)
		{
			StartCoroutine(PlayAfter(player, delay));
		}
		else
		{
			player.Play();
		}
	}

	private IEnumerator PlayAfter(AudioSource player, float delay)
	{
		yield return new WaitForSeconds(delay);
		player.Play();
	}

	private void PlayClip(AudioClip clip, bool loop, float delay)
	{
		AudioSource source = audioPlayers.Find(player => !player.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.mute = isMute;
			source.volume = volume;
			audioPlayers.Add(source);
		}
		source.clip = clip;
		source.loop = loop;
		PlayDelayed(source, delay);
	}
}
