/*
 * Counts drops and, after a set number of them, switches the entity back to its default animations
 * and turns touch on again. Start sets the count from the config, or from an ObserverComponent if
 * there is one. Start also registers the Success, Fail and Default animation label mappings and
 * subscribes ProcessDrop to successful and failed drops. Without an ObserverComponent nothing is
 * subscribed, so the count never changes.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using Newtonsoft.Json.Linq;

/// <summary>
/// Сопла, пример 429043
/// </summary>
public class DragReturnerComponent : BaseComponent, IScenarioParamsSetter
{
	protected class DragReturnerComponentSettings
	{
		public List<int> actionNumber = new List<int>();
		public string label = string.Empty;
	}

	DragReturnerComponentSettings vars;
	/// <summary>
	/// A value of -1 means not counting. Once the default state has been restored with touch
	/// enabled, it becomes -2.
	/// </summary>
	int actionsNumber = -1;
	EntityComponent entity;
	ObserverComponent observer;

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
	}

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		vars = ScenarioParamsConverter.ConvertJVars<DragReturnerComponentSettings>(jVars) ?? new DragReturnerComponentSettings();
	}

	void Start()
	{
		entity = gameObject.GetComponent<EntityComponent>();
		observer = gameObject.GetComponent<ObserverComponent>();

		if (vars.actionNumber != null && vars.actionNumber.Count > 0) {
			actionsNumber = vars.actionNumber[0];
		}

		if (observer != null) {
			if (observer.actionNumber != null && observer.actionNumber.Count > 0) {
				// The ObserverComponent's action number overrides the one from the config.
				actionsNumber = observer.actionNumber[0];
			}

			if (entity == null) return;

			//плеер для насыпания в контейнер
			entity.SetNewAnimationLabel("Success", "onCardSuccess", "onCardSuccess", vars.label);

			//плеер для тряски при неуспехе на контейнере
			entity.SetNewAnimationLabel("Fail", "onCardSuccess", "onCardSuccess", vars.label);

			//плеер для неуспеха
			entity.SetNewAnimationLabel("Fail", "onCardFail", "onCardFail", vars.label);

			entity.SetNewAnimationLabel("Success", "onCardFail", "onCardFail", vars.label);
			//после успеха и неуспеха
			entity.SetNewAnimationLabel("Success", "idle", "afterRightTap", vars.label);

			entity.SetNewAnimationLabel("Fail", "idle", "afterWrongTap", vars.label);

			//для возврата в стартовую позицию при получении onRightTap/onWrongTap
			entity.SetNewAnimationLabel("Default", "onRightTap", "onRightTap", vars.label);

			entity.SetNewAnimationLabel("Default", "onWrongTap", "onWrongTap", vars.label);





			// Successful and failed drops both count toward the same number.
			NotificationCenter.Instance.AddObserver(this,ProcessDrop,NotificationName.ON_SUCCESSFUL_DROP);
			NotificationCenter.Instance.AddObserver(this,ProcessDrop,NotificationName.ON_FAILURE_DROP);
		}
	}

	void ProcessDrop(Notification n)
	{
		// Values of -1 and below stop counting, so the switch to default happens once when a
		// TouchComponent exists.
		if (actionsNumber <= -1)
			return;

		actionsNumber--;

		// For example, actionNumber [3] reaches 0 on the third drop, whatever the drop results
		// were.
		if (actionsNumber <= 0) {
			entity.SetNewAnimationLabel("Default", "onDefault", "onDefault", vars.label);
			
			entity.SetNewAnimationLabel("Default", "idle", "default", vars.label);

			entity.PlayTranslateAction("onDefault");

			TouchComponent touch = gameObject. GetComponent<TouchComponent>();
			
			if (touch != null) {
				touch.enabled = true;
				// Without a TouchComponent the value stays at 0. The next drop takes it to -1 and
				// applies the default labels again, and after that drops are ignored.
				actionsNumber = -2;
			}
		}
	}
}
