// Stand-in for the Unity engine (UnityEngine): audio clips and sources as plain state; a source plays for its clip's length in engine time. Nothing is heard.
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Unity's factory: a blank clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying => playing && !paused && (loop || clip == null || Time.time - startedAt < clip.length);

        public void Play() { playing = true; paused = false; startedAt = Time.time; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (isPlaying) { paused = true; pausedAt = Time.time; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Time.time - pausedAt; } }
    }
}
