/// <summary>
/// Activity result codes, with OK as -1 and cancellation as 0.
/// </summary>
public enum AdroidActivityResultCodes {
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
}
