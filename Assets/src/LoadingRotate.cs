/*
 * Spins the icon about its z axis at rotateSpeed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class LoadingRotate : MonoBehaviour {

	[SerializeField]
	private Transform icon;
    [SerializeField]
    private float rotateSpeed = 200;
	void Update()
	{
		icon.Rotate(Vector3.back * Time.deltaTime * rotateSpeed);
	}



}
