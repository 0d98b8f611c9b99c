/// <summary>
/// Setting for level of services logs 
/// </summary>
public enum LogLevels
{
    /// <summary>
    /// Each member adds one kind to the previous one, so the values 0 to 4 rise with verbosity.
    /// </summary>
    None,
    Exceptions,
    ExceptionsErrors,
    ExceptionsErrorsWarnings,
    All
}
