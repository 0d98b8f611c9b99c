// The host's prefab "AudioProvider" (Holder.Create instantiates it): one sound player per AudioProvider slot, each on a child named after the slot.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterAudioProvider()
        {
            EngineHost.RegisterPrefab("AudioProvider", () =>
            {
                var root = new GameObject("AudioProvider");
                foreach (var slot in new[] { "SoundPlayer", "VoicePlayer", "BackgroundMusicPlayer" })
                {
                    var player = new GameObject(slot);
                    player.transform.parent = root.transform;
                    player.AddComponent<AudioPlayerWithPull>();
                }
                return root;
            });
        }
    }
}
