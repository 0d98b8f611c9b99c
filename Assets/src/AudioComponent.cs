/*
 * Plays the sounds that an object's data binds to trigger names. Init builds a map from trigger
 * action to sound and subscribes to the entity's OnSoundPlay event and to the card success and
 * failure notifications. The notification names go through ActionsBind to become trigger actions.
 * Everything ends in the shared AudioProvider.SoundPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class AudioComponent : BaseComponent
{
	Dictionary<string, MediaObject> soundsDictionary;
	
	public override void Init()
	{
		var interactiveObject = EntityObject.entity.interactiveObject;
		soundsDictionary = new Dictionary<string, MediaObject>();
		
		foreach (MediaObject sound in interactiveObject.sounds)
		{
			// Dictionary.Add throws ArgumentException when two sounds share a trigger action, so
			// each trigger may appear only once.
			soundsDictionary.Add(sound.triggerAction, sound);
		}
		
		EntityObject.OnSoundPlay += PlaySound;
		
		NotificationCenter.Instance.AddObserver(this, Play, NotificationName.ON_CARD_SUCCESS);
		NotificationCenter.Instance.AddObserver(this, Play, NotificationName.ON_CARD_FAIL);
	}

	/// <summary>
	/// Notifications whose action has no bound sound are ignored.
	/// </summary>
	void Play(Notification obj)
	{
		var action = ActionsBind.ActionFromNotification(obj.name);
		
		if (soundsDictionary.ContainsKey(action))
		{
			Play(soundsDictionary[action].resourceId);
		}
	}

	public void Play (string soundId, bool isLoop = false)
	{
		// IsLoop is set on the shared player, and a false isLoop clears any loop mode left by an
		// earlier call.
		if (isLoop)
		{
			AudioProvider.SoundPlayer.IsLoop = true;
		}
		else
		{
			AudioProvider.SoundPlayer.IsLoop = false;
		}
		AudioProvider.SoundPlayer.PlaySound (soundId, 0f);
	}
	
	public void StopAllSounds()
	{
		AudioProvider.SoundPlayer.StopAllSounds();
	}

	/// <summary>
	/// The key is a trigger action, not a resource id; it is looked up in the map, and unknown
	/// triggers are ignored.
	/// </summary>
	void PlaySound(string sound)
	{
		if (soundsDictionary.ContainsKey(sound))
		{
			Play(soundsDictionary[sound].resourceId);
		}
	}
}
