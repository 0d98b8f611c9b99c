/// <summary>
/// Ten ways a card can end, from clicks and skips to reload or exit.
/// </summary>
public enum CardEndStates
{
    ClickSuccess,
    ClickFail,
    SkipOnPause,
    SkipSuccess,
    SkipFail,
    AutoSuccess,
    AutoFail,
    LoadNext,
    Reload,
    Exit,
}
