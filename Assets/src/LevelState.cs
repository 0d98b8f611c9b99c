/// <summary>
/// Statuses for level object
/// </summary>
public enum LevelState
{
    /// <summary>
    /// Init is 0 and is the default value of a LevelState field.
    /// </summary>
    Init,
    CreateCard,
    CardPlaying,
    CardPaused,
    CardReload,
    CardChanging,
    NextCard,
    FinalScreen
}
