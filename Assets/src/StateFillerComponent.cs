/*
 * Turns scenario label parameters into four-string entries and applies them to the EntityComponent
 * in Start. For each parameter, the code picks three fixed strings and then appends the configured
 * label. These four strings are passed in order to SetNewAnimationLabel. Card labels add two
 * entries each, and the drop labels take their strings from whether a DropZoneComponent is
 * present. The setters must fill the list before Start, since it is read only once.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class StateFillerComponent : BaseComponent, IScenarioParamsSetter {
	/// <summary>
	/// JSON fields left null are skipped by SetParamsFromJVars, so only labels present in the data
	/// add entries.
	/// </summary>
	protected class StateFillerComponentSettings {
		public string onCardSuccessLabel;
		public string onCardFailLabel;
		public string afterRightTapLabel;
		public string onRightTapLabel;
		public string afterWrongTapLabel;
		public string onWrongTapLabel;
		public string onRightDropLabel;
		public string afterRightDropLabel;
		public string onWrongDropLabel;
		public string afterWrongDropLabel;
	}

	/// <summary>
	/// Every inner list holds exactly four strings from AddToList. Entries accumulate across calls
	/// to both setters and are not cleared, so running both setters adds both sets.
	/// </summary>
	List<List<string>> states = new List<List<string>>();

	void Start ()
	{
		// SetStates runs only here, so entries added after Start are never applied.
		SetStates();
	}

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		// Whether a DropZoneComponent exists decides which strings the on-drop entries use below.
		DropZoneComponent dropZoneComponent = GetComponent<DropZoneComponent>();
		//onCardSuccess
		if (paramsDictionary.ContainsKey("onCardSuccessLabel"))
		{
			string onCardSuccessLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onCardSuccessLabel"]);
			// Card labels apply to both Success and Fail, so one parameter adds two entries; e.g.
			// "win" adds [Success, onCardSuccess, onCardSuccess, win] and [Fail, onCardSuccess,
			// onCardSuccess, win].
			List<string> state1 = AddToList("Success", "onCardSuccess", "onCardSuccess", onCardSuccessLabel);
			List<string> state2 = AddToList("Fail", "onCardSuccess", "onCardSuccess", onCardSuccessLabel);
			states.Add(state1);
			states.Add(state2);
		}
		if (paramsDictionary.ContainsKey("onCardFailLabel"))
		{
			string onCardFailLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onCardFailLabel"]);
			List<string> state1 = AddToList("Success", "onCardFail", "onCardFail", onCardFailLabel);
			List<string> state2 = AddToList("Fail", "onCardFail", "onCardFail", onCardFailLabel);
			states.Add(state1);
			states.Add(state2);
		}
		//not drop clips
		if (paramsDictionary.ContainsKey("afterRightTapLabel"))
		{
			string afterRightTapLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["afterRightTapLabel"]);
			// Each tap parameter adds one entry. The after-labels use Success or Fail with idle,
			// and the on-labels use Default.
			List<string> state1 = AddToList("Success","idle", "afterRightTap",afterRightTapLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("onRightTapLabel"))
		{
			string onRightTapLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onRightTapLabel"]);
			List<string> state1 = AddToList("Default","onRightTap", "onRightTap",onRightTapLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("afterWrongTapLabel"))
		{
			string afterWrongTapLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["afterWrongTapLabel"]);
			List<string> state1 = AddToList("Fail","idle", "afterWrongTap",afterWrongTapLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("onWrongTapLabel"))
		{
			string onWrongTapLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onWrongTapLabel"]);
			List<string> state1 = AddToList("Default","onWrongTap", "onWrongTap",onWrongTapLabel);
			states.Add(state1);
		}
		//drop clips
		if (paramsDictionary.ContainsKey("onRightDropLabel"))
		{
			string onRightDropLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onRightDropLabel"]);
			List<string> state1;
			// With a DropZoneComponent the entry is Default with onDrop; otherwise it is Focus
			// with onDropRightDropZone.
			if (dropZoneComponent)
				state1 = AddToList("Default","onSuccessDrop", "onDrop",onRightDropLabel);
			else
				state1 = AddToList("Focus","onSuccessDrop","onDropRightDropZone", onRightDropLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("afterRightDropLabel"))
		{
			// Produces Success, idle, onDropRightDropZoneIdle whether or not a drop zone exists.
			string afterRightDropLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["afterRightDropLabel"]);
			List<string> state1;
            if (dropZoneComponent)
                state1 = AddToList("Success","idle", "onDropRightDropZoneIdle",afterRightDropLabel);
			else
				state1 = AddToList("Success","idle","onDropRightDropZoneIdle", afterRightDropLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("onWrongDropLabel"))
		{
			// Wrong drops follow the same pattern: Default with onWrongDrop, or Focus with
			// onDropWrongDropZone.
			string onWrongDropLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["onWrongDropLabel"]);
			List<string> state1;
			if (dropZoneComponent)
				state1 = AddToList("Default","onFailDrop", "onWrongDrop",onWrongDropLabel);
			else
				state1 = AddToList("Focus","onFailDrop","onDropWrongDropZone", onWrongDropLabel);
			states.Add(state1);
		}
		if (paramsDictionary.ContainsKey("afterWrongDropLabel"))
		{
			// Produces Fail, idle, onDropWrongDropZoneIdle whether or not a drop zone exists.
			string afterWrongDropLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["afterWrongDropLabel"]);
			List<string> state1;
            if (dropZoneComponent)
				state1 = AddToList("Fail","idle","onDropWrongDropZoneIdle", afterWrongDropLabel);
            else
				state1 = AddToList("Fail","idle","onDropWrongDropZoneIdle", afterWrongDropLabel);
			states.Add(state1);
		}
	}

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
        // The mapping matches the Lua path. Here a label counts as present when it is non-null, so
        // an empty string still adds an entry. A null conversion yields all-null defaults and adds
        // nothing.
        var jsonSettings = ScenarioParamsConverter.ConvertJVars<StateFillerComponentSettings>(jVars) ?? new StateFillerComponentSettings();
        var dropZoneComponent = GetComponent<DropZoneComponent>();
        //onCardSuccess
        if (jsonSettings.onCardSuccessLabel != null)
        {
            var state1 = AddToList("Success", "onCardSuccess", "onCardSuccess", jsonSettings.onCardSuccessLabel);
            var state2 = AddToList("Fail", "onCardSuccess", "onCardSuccess", jsonSettings.onCardSuccessLabel);
            states.Add(state1);
            states.Add(state2);
        }
        if (jsonSettings.onCardFailLabel != null)
        {
            var state1 = AddToList("Success", "onCardFail", "onCardFail", jsonSettings.onCardFailLabel);
            var state2 = AddToList("Fail", "onCardFail", "onCardFail", jsonSettings.onCardFailLabel);
            states.Add(state1);
            states.Add(state2);
        }
        //not drop clips
        if (jsonSettings.afterRightTapLabel != null)
        {
            var state1 = AddToList("Success","idle", "afterRightTap",jsonSettings.afterRightTapLabel);
            states.Add(state1);
        }
        if (jsonSettings.onRightTapLabel != null)
        {
            var state1 = AddToList("Default","onRightTap", "onRightTap",jsonSettings.onRightTapLabel);
            states.Add(state1);
        }
        if (jsonSettings.afterWrongTapLabel != null)
        {
            var state1 = AddToList("Fail","idle", "afterWrongTap",jsonSettings.afterWrongTapLabel);
            states.Add(state1);
        }
        if (jsonSettings.onWrongTapLabel != null)
        {
            var state1 = AddToList("Default","onWrongTap", "onWrongTap",jsonSettings.onWrongTapLabel);
            states.Add(state1);
        }
        //drop clips
        if (jsonSettings.onRightDropLabel != null)
        {
            List<string> state1;
            if (dropZoneComponent)
                state1 = AddToList("Default","onSuccessDrop", "onDrop",jsonSettings.onRightDropLabel);
			else
                state1 = AddToList("Focus","onSuccessDrop","onDropRightDropZone", jsonSettings.onRightDropLabel);
			states.Add(state1);
		}
        if (jsonSettings.afterRightDropLabel != null)
		{
			List<string> state1;
		    if (dropZoneComponent)
                state1 = AddToList("Success","idle", "onDropRightDropZoneIdle",jsonSettings.afterRightDropLabel);
			else
                state1 = AddToList("Success","idle","onDropRightDropZoneIdle", jsonSettings.afterRightDropLabel);
			states.Add(state1);
		}
        if (jsonSettings.onWrongDropLabel != null)
		{
			List<string> state1;
		    if (dropZoneComponent)
                state1 = AddToList("Default","onFailDrop", "onWrongDrop",jsonSettings.onWrongDropLabel);
			else
                state1 = AddToList("Focus","onFailDrop","onDropWrongDropZone", jsonSettings.onWrongDropLabel);
			states.Add(state1);
		}
        if (jsonSettings.afterWrongDropLabel != null)
		{
			List<string> state1;
            if (dropZoneComponent)
                state1 = AddToList("Fail","idle","onDropWrongDropZoneIdle", jsonSettings.afterWrongDropLabel);
            else
                state1 = AddToList("Fail","idle","onDropWrongDropZoneIdle", jsonSettings.afterWrongDropLabel);
            states.Add(state1);
        }
    }

    /// <summary>
    /// Copies the arguments into a new list. Every caller passes four strings, which SetStates
    /// reads by index 0 to 3.
    /// </summary>
    private List<string> AddToList(params string[] list)
    {
        List<string> state = new List<string>();
        for (var i = 0; i < list.Length; i++)
        {
            state.Add(list[i]);
        }
        return state;
    }

	private void SetStates()
	{
		EntityComponent entityComponent = GetComponent<EntityComponent>();

		foreach (var state in states)
		{
		    // Makes one call per entry, in the order the setters added them.
		    entityComponent.SetNewAnimationLabel(state[0], state[1], state[2], state[3]);
		}
	}
}
