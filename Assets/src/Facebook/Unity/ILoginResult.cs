/*
 * A login result that adds the access token to the common fields.
 */
using Facebook.Unity;

namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
