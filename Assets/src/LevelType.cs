/// <summary>
/// Level statuses for open level screen
/// </summary>
public enum LevelType
{
    /// <summary>
    /// Open is 0, the default value of a LevelType field.
    /// </summary>
    Open,
    Close,
    Completed
}
