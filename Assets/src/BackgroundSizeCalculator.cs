/*
 * Stretches the object horizontally by the ratio of camera pixel width to sprite texture width
 * (1440/1024 gives 1.406), never shrinking it.
 */
using UnityEngine;

public class BackgroundSizeCalculator : MonoBehaviour
{
	public Sprite background;
	public Camera mainCamera;

	void Start ()
	{
		float heightRatio = mainCamera.pixelWidth / (float)background.texture.width;
		if (heightRatio > 1f)
		{
			transform.localScale = new Vector3(heightRatio, 1, 1);
		}
	}
}
