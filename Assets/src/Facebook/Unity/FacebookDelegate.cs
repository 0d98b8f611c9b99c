/*
 * A generic callback for SDK calls, typed to the IResult kind each call returns.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
