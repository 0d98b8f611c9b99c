/*
 * A small rocket that records its local start position in Init and is put back there each time it
 * is deactivated; when hit, it hides itself and tells its controller to switch warp on.
 */
using UnityEngine;

public class SpaceMiniRocket : SpaceMovingBody
{
	SpaceRocketController rocketController;
	Vector3 startPosition;

	public void Init (Transform transform, SpaceRocketController controller)
	{
		this.cachedTransform = transform;
		this.rocketController = controller;
		this.startPosition = cachedTransform.localPosition;
	}
	public void Activate ()
	{
		gameObject.SetActive (true);
	}

	public void Deactivate ()
	{
		gameObject.SetActive (false);
		cachedTransform.localPosition = startPosition;
	}

	public override void Splash()
	{
		this.Deactivate();
		rocketController.WarpOn ();
	}
}
