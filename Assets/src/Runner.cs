/*
 * Shared base for the hero and the rival: it caches their CustomEntityComponent on Start and
 * offers Run for subclasses to override.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
	public CustomEntityComponent customEntity;

	private void Start()
	{
		customEntity = gameObject.GetComponent<CustomEntityComponent>();
	}

	// Метод запускающий первоначальную анимацию
	public virtual void Run() {}
}
