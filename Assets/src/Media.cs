/*
 * A chapter media item; Map offsets its x by 512.
 */
using System;

[Serializable]
public class Media
{
	public BaseMediaObject media;
	public UnityEngine.Vector2 position;
	public bool isForeground;
	public string inAppUrl;
}
