/*
 * Serializable animation descriptions that a SwfWrapper plays through Play: SwfAnimation passes
 * every field to the wrapper's Play, while SpriteAnimation hands over only resourceId as a
 * placeholder.
 */
using UnityEngine;

[System.Serializable]

public abstract class AnimationNodeBase
{
public string resourceId = string.Empty;

public string animationName = string.Empty;

public bool isPlayImmediatly = true;

public bool isPlayFromRandomFrame;

public WrapMode wrapMode;

protected AnimationNodeBase()
{
}

public abstract void Play(SwfWrapper wrapper);
}
[System.Serializable]

public class SwfAnimation : AnimationNodeBase
{
public SwfAnimation()
{
}

public override void Play(SwfWrapper wrapper)
{
wrapper.Play(this.resourceId, this.animationName, this.isPlayImmediatly, this.isPlayFromRandomFrame, this.wrapMode);
}
}

[System.Serializable]

public class SpriteAnimation : AnimationNodeBase
{
public SpriteAnimation()
{
}

public override void Play(SwfWrapper wrapper)
{
// Name, wrap mode and play flags are ignored here.
wrapper.SetPlaceholder(this.resourceId);
}
}
