/*
 * Calls SceneLoader.Destroy once, from Unity's Start, when this component first runs.
 */
using UnityEngine;

public class AutoDestoroyLoading : MonoBehaviour
{
	void Start()
	{
		SceneLoader.Destroy();
	}
}
