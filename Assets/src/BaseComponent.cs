/*
 * Base for the entity's components: it finds the sibling EntityComponent lazily and keeps a pause
 * count. Pause and UnPause move the count through PauseCounter, which clamps it at zero and passes
 * the paused state to SetPauseObject on every change. Subclasses override SetPauseObject to react
 * to that state and Init to hook their events.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class BaseComponent : MonoBehaviour, IPausable
{
	// Get reference to parent entityObject component at first accesss.
	private EntityComponent entityComponent;
	/// <summary>
	/// Public, so writing it directly skips the clamp and the SetPauseObject call made by
	/// PauseCounter.
	/// </summary>
	public int pauseCounter;

	public EntityComponent EntityObject
	{
		get 
		{
			return entityComponent ?? (entityComponent = GetComponent<EntityComponent>());
		}
	}

	public int PauseCounter
	{
		get
		{
			return pauseCounter;
		}
		protected set
		{
			// Nested pauses stack: two Pause calls and one UnPause leave the count at 1 and the
			// object paused, while an extra UnPause at 0 stays at 0.
			pauseCounter = value < 0 ? 0 : value;
			SetPauseObject(pauseCounter > 0);
		}
	}

	public void Pause()
	{
		PauseCounter++;
	}

	public void UnPause()
	{
		PauseCounter--;
	}

	/// <summary>
	/// Called on every count change, not only when the state flips, so overrides should allow
	/// repeated calls with the same value.
	/// </summary>
	public virtual void SetPauseObject (bool isPaused)
	{
		
	}

	public virtual void Init()
	{
	}
}
