/*
 * Open Graph action kinds: send, ask for, or turn.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
