/*
 * Stands in for the Facebook SDK's app invite result (missing from this partial copy; it extends
 * IResult, so it lives beside it rather than with FB in stubs/Plugins).
 */
namespace Facebook.Unity
{
    public interface IAppInviteResult : IResult
    {
    }
}
