/*
 * An app link result that adds the link, its target, a ref and extras to the common result fields.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace Facebook.Unity
{
    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        string Ref { get; }

        IDictionary<string, object> Extras { get; }
    }
}
