/*
 * Plays the main rocket's launch, flight and landing animations in turn from one coroutine,
 * holding before each stage while the shared logic is paused, and raises RocketGone at the end.
 * Init must be called before Run, because RocketFly reads the Paused flag from the logic it
 * stores.
 */
using UnityEngine;
using System.Collections;
using Braredex.SWF;

public class SpaceMainRocket : BaseComponent
{
	#region animations
	Braredex.SWF.AnimationPlayer _animation = null;
	Braredex.SWF.AnimationPlayer Animation
	{
		get
		{
			// The player is looked up once, on first use, and kept for later calls.
			return _animation ?? (_animation = this.GetComponentInChildren<Braredex.SWF.AnimationPlayer>());
		}
	}
	#endregion animations

	public event System.Action RocketGone = null;

	SpaceShooterLogic logic = null;

	public void Init (SpaceShooterLogic logic)
	{
		this.logic = logic;
	}

	public void Activate()
	{
		gameObject.SetActive (true);
	}

	public void Deactivate()
	{
		gameObject.SetActive (false);
	}

	public void Run () 
	{
		StartCoroutine("RocketFly");
	}

	System.Collections.IEnumerator RocketFly () 
	{
		while (logic.Paused) { yield return null; };
		yield return StartCoroutine(Animation.PlayWithWait("rocket start"));

		while (logic.Paused) { yield return null; };
		yield return StartCoroutine(Animation.PlayWithWait("rocket fly"));

		while (logic.Paused) { yield return null; };
		yield return StartCoroutine(Animation.PlayWithWait("rocket end"));

		while (logic.Paused || Animation.IsPlaying) { yield return null; };
		if (RocketGone != null) 
		{
			RocketGone ();
		}
		yield return null;
	}
}
