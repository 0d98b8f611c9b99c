/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class StateMachineAbstract : MonoBehaviour
{
	void Start () {
		
	}
	
	void Update () {
		
	}
}
