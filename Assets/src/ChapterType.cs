/// <summary>
/// Open and close chapter states, each with a Full variant.
/// </summary>
public enum ChapterType
{
    Open,
    Close,
    FullOpen,
    FullClose,
}
