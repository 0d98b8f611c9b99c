/// <summary>
/// An object set up by Init and notified through VideoCallback.
/// </summary>
public interface IVideoCallback
{
	void Init();
	void VideoCallback();
}
