/// <summary>
/// Outcome codes of an Instagram post attempt, with 0 for success and 1 to 4 for failure causes.
/// The values are explicit, so the numbers stay fixed even if members are reordered.
/// </summary>
public enum InstagramPostResult
{
    /// <summary>
    /// a successful text post on Instagram
    /// </summary>
    RESULT_OK = 0,

    /// <summary>
    /// no application is installed
    /// </summary>
    NO_APPLICATION_INSTALLED = 1,

    /// <summary>
    /// a user cancelled a posting to Instagram
    /// </summary>
    USER_CANCELLED = 2,

    /// <summary>
    /// a system version of an iOS device is not supported
    /// </summary>
    SYSTEM_VERSION_ERROR = 3,

    /// <summary>
    /// internal exception
    /// </summary>
    INTERNAL_EXCEPTION = 4
}
