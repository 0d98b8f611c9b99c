/// <summary>
/// Статистика 
/// </summary>
public enum PaywallGroupType
{
    /// <summary>
    /// Member names are lower-case, so ToString returns lower-case text.
    /// </summary>
    manual,
    trigger,
    server
}
