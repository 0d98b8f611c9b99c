/*
 * On the first drag start or tap notification, plays this entity's "onCardSuccess" translate
 * action with the configured onDragLabel, then ignores later notifications. The handler does not
 * check the sender or receiver.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class StartHandComponent : BaseComponent, IScenarioParamsSetter {
    protected class StartHandComponentSettings
    {
        public string onDragLabel = string.Empty;
    }

	private string onDragLabel;
	private bool isHidden;

	void Start ()
	{
		NotificationCenter.Instance.AddObserver(this, OnStartDrag, NotificationName.ON_DRAG_OBJECT_START_DRAG);
        NotificationCenter.Instance.AddObserver(this, OnStartDrag, NotificationName.ON_TAP);
	}
	//onDragLabel
	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		object onDragLabelValue;
		// A missing key resets the label to empty instead of keeping an earlier value.
		onDragLabel = paramsDictionary.TryGetValue("onDragLabel", out onDragLabelValue) ? ScenarioParamsConverter.ObjectToString(onDragLabelValue) : string.Empty;
	}

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        var jsonSettings = ScenarioParamsConverter.ConvertJVars<StartHandComponentSettings>(jVars) ?? new StartHandComponentSettings();

		onDragLabel = jsonSettings.onDragLabel;
    }

	void OnStartDrag(Notification n)
	{
		if (isHidden)
			return;
		
		EntityComponent entityComponent = GetComponent<EntityComponent>();
		// Set before playing, so the hand reacts only once.
		isHidden = true;
		entityComponent.SetNewAnimationLabel("Success", "onCardSuccess", "onCardSuccess", onDragLabel);
		entityComponent.PlayTranslateAction("onCardSuccess","Success");
	}
}
