/// <summary>
/// The game's three sound players. They are the AudioPlayerWithPull components of the AudioProvider
/// prefab that Holder.Create instantiates, each on a child named after its slot ("SoundPlayer",
/// "VoicePlayer", "BackgroundMusicPlayer"); a player takes its slot when it wakes.
/// </summary>
public static class AudioProvider
{
	public static IAudioBase SoundPlayer { get; private set; }
	public static IAudioBase VoicePlayer { get; private set; }
	public static IBackgrounAudio BackgroundMusicPlayer { get; private set; }

	/// <summary>
	/// False when the player's object is not named after a slot.
	/// </summary>
	public static bool TakeSlot(AudioPlayerWithPull player)
	{
		switch (player.name)
		{
			case "SoundPlayer":
				SoundPlayer = player;
				return true;
			case "VoicePlayer":
				VoicePlayer = player;
				return true;
			case "BackgroundMusicPlayer":
				BackgroundMusicPlayer = player;
				return true;
		}
		return false;
	}
}
