/*
 * A callback that receives whether Unity is shown after a visibility change.
 */
using UnityEngine;
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
