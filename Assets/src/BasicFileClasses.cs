/*
 * Plain data holders that pair a loaded texture and material, or an SWF animation's bytes and
 * asset, with a scale.
 */
using UnityEngine;
using Braredex.SWF;

public class TextureFile
{
    public Texture2D texture2D;
    public Material material;
    public float       scale;
}

public class AnimationFile
{
    public FileAsset asset;
    public byte[]           swfAnimation;
    public float       scale;
}
