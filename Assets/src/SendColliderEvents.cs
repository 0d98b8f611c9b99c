/*
 * A component that only holds a target GameObject, assignable in the Inspector.
 */
using UnityEngine;

public class SendColliderEvents : MonoBehaviour {
    public GameObject target;
}
