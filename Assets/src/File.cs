/*
 * Serializable record for one asset file: its id, type, path, modified stamp and md5 value, image
 * flags such as alpha and scaling, and text overlay styling such as font, position and stroke. It
 * derives from FileTextSettings, which declares no members, and also carries a resource context.
 */
using System;
using UnityEngine;

[Serializable]
public class  FileObject : FileTextSettings
{
	public string id  = string.Empty;
	public string type  = string.Empty;
	public string path  = string.Empty;
	public uint modified ;
	public string md5  = string.Empty;
	public bool alpha ;
	public bool alphaTest ;
	public bool resizable ;
	public bool scalable ;
	public float scaleFactor ;
	public bool textEnabled ;
	public string fontName  = string.Empty;
	public int fontSize ;
	public string fontColor  = string.Empty;
	public int textPosx ;
	public int textPosy ;
	public int strokeSize ;
	public string strokeColor  = string.Empty;
	public int strokeOpacity ;
	public bool strokeEnabled ;
	public LoadBase.ResourceContext context;
}
[Serializable]
public class FileTextSettings
{
}
