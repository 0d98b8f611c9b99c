/// <summary>
/// Download progress of an item: loaded, not loaded, or loading.
/// </summary>
public enum DownloadState
{
    Loaded,
    NotLoaded,
    Loading,
}
