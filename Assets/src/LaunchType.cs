/// <summary>
/// Params für Statistics
/// </summary>
public enum LaunchType
{
    /// <summary>
    /// None is 0, so a default LaunchType field reads as None.
    /// </summary>
    None = 0,
    Install,
    Reinstall,
    Common,
    Update
}
