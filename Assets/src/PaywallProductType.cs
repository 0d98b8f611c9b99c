/// <summary>
/// Статистика 
/// </summary>
public enum PaywallProductType
{
    /// <summary>
    /// unknown is 0, the default, and the names are lower-case as ToString returns them.
    /// </summary>
    unknown,
    purchase,
    restore,
    force,
}
