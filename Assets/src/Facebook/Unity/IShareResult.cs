/*
 * A share result that adds the id of the created post.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
        string PostId { get; }
    }
}
