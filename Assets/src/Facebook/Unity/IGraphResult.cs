/*
 * A Graph call result exposed both as a list and as a Texture2D.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }

        Texture2D Texture { get; }
    }
}
