using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CardEngine
{
	/// <summary>
	/// Scenario 5406: the entity shakes sideways for a moment after a wrong tap on it, or after a
	/// wrong drop into it when it is a drop zone, and comes back to where it was.
	/// </summary>
	public class ShakeComponent : BaseComponent, IScenarioParamsSetter
	{
		private const float Duration = 0.5f;
		private const float Amplitude = 10f;

		public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
		{
		}

		public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
		{
		}

		public override void Init()
		{
			NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_WRONG_TAP_ACTION);
			NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_FAILURE_DROP);
		}

		private void OnWrongAction(Notification notification)
		{
			Component target = notification.name == NotificationName.ON_FAILURE_DROP ? notification.sender : notification.reciever;
			if (target.gameObject == gameObject)
			{
				StopAllCoroutines();
				StartCoroutine(Shake(transform.localPosition));
			}
		}

		private IEnumerator Shake(Vector3 position)
		{
			for (float time = 0f; time < Duration; time += Time.deltaTime)
			{
				transform.localPosition = position + Vector3.right * Amplitude * Mathf.Sin(time * 40f);
				yield return null;
			}
			transform.localPosition = position;
		}
	}
}
