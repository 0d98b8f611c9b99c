/*
 * A request result that gives the request id and the list of recipients.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }
}
