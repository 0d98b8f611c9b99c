/// <summary>
/// Leave content access unchanged, or open or close all of it.
/// </summary>
public enum ContentAccessType
{
    DontChange,
    OpenAll,
    CloseAll,
}
