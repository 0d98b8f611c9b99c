/*
 * Plays the animation that an object's data binds to a trigger name whenever the entity component
 * raises OnPlayAnimation, which Init subscribes to. Each play stops the current sequence first. It
 * picks an SWF or a sprite animation by resource type and drives it through the SwfWrapper found
 * lazily on the same GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AnimationComponent : BaseComponent
{
	public SwfWrapper swfWrapper;
	public Queue<AnimationNodeBase> animationQueue = new Queue<AnimationNodeBase>();

	/// <summary>
	/// Caches the wrapper on first success; when the GameObject has none, it turns this component
	/// off and returns null.
	/// </summary>
	public SwfWrapper SwfWrapper
	{
		get
		{
			if (swfWrapper != null)
				return swfWrapper;
			swfWrapper = gameObject.GetComponent<SwfWrapper>();
			if (swfWrapper == null)
				enabled = false;
			return swfWrapper;
		}
	}

	public override void Init()
	{
		EntityObject.OnPlayAnimation += InvokePlayAnimation;
	}

	private void InvokePlayAnimation(string animationAction, WrapMode wrapMode)
	{
		PlayAnimationBase(animationAction, wrapMode);
	}

	private void PlayAnimationBase(string animationsActions, WrapMode mode)
	{
		var entityComponent = GetComponent<EntityComponent>();
		var interactiveObject = entityComponent.entity.interactiveObject;
		// Label of the entry whose trigger is default, or an empty string when there is none; it
		// is used below to spot default playback.
		var defaultName = interactiveObject.animations.Any(a => a.triggerAction == "default") ?
			interactiveObject.animations.Find(a => a.triggerAction == "default").resourceLabel :
			string.Empty;
		var object_ = interactiveObject.animations.Find(a => a.triggerAction == animationsActions);
		// Runs before the fallback checks, so an unknown trigger in Once mode still stops whatever
		// was playing.
		StopAnimationSequence();
		if (object_ == null)
		{
			// A missing trigger is skipped silently in Once mode and falls back to the default
			// entry in Loop mode; any other wrap mode throws.
			switch (mode)
			{
				case WrapMode.Once:
					return;
				case WrapMode.Loop:
					object_ = interactiveObject.animations.Find(a => a.triggerAction == "default");
					if (object_ == null)
						return;
					break;
				default:
					throw new ArgumentOutOfRangeException("mode");
			}
		}

		AnimationNodeBase anim;

		// Resources that the loader reports as animations, or that carry the blank label id, get
		// an SwfAnimation with label and wrap mode; all others get a SpriteAnimation built from
		// the resource id alone.
		if (Holder.ResourceLoader.IsAnimation(object_.resourceId) ||
			object_.resourceId == "blank swf label")
		{
			anim = new SwfAnimation { 
				animationName = object_.resourceLabel,
				resourceId = object_.resourceId,
				wrapMode = mode };
		}
		else
		{
			anim = new SpriteAnimation { resourceId = object_.resourceId };
		}
		
		// Entities that are not synchronized start their default animation on a random frame.
		if (entityComponent.isSynchronized == false && anim.animationName == defaultName)
		{
			anim.isPlayFromRandomFrame = true;
		}
		
		if (SwfWrapper != null)
			anim.Play(SwfWrapper);
	}

	/// <summary>
	/// StopCoroutine with a name stops only coroutines that were started by that name. Queued nodes
	/// are dropped, and a running SWF is paused.
	/// </summary>
	public void StopAnimationSequence()
	{
		StopCoroutine("AnimationSequence");
		animationQueue.Clear();
		if (this.SwfWrapper && SwfWrapper.IsPlaying)
			SwfWrapper.swfAnimation.Pause();
	}
}
