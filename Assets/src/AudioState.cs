/// <summary>
/// Playback states a sound can be in, including Faiding and Paused.
/// </summary>
public enum AudioState
{
    Playing,
    Faiding,
    Stopped,
    Paused,
    NotPlaying,
}
