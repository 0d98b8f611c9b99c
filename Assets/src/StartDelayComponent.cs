/*
 * Delays an object's start action. Start can disable every TouchComponent under the parent, then
 * schedules Launch after delayTime seconds. Launch plays the move label once, or re-enables the
 * touches at once if no move label is set. While not paused, Update waits for that clip to end,
 * then loops the idle label and re-enables the touches. Level state changes set and clear the
 * paused flag that Update checks.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class StartDelayComponent : BaseComponent, IScenarioParamsSetter {
	private bool switchActivity;
	private bool paused;
	private float delayTime;
	private SwfWrapper wrapper;
	private bool launched;
    private List<TouchComponent> components = new List<TouchComponent>();
    private string moveLabel = string.Empty;
    private string idleLabel = string.Empty;
    
	protected class StartDelayComponentSettings {
		public bool switchActivity;
		public float delayTime;
		public List<string> moveLabels = new List<string>();
		public string idleLabel = string.Empty;
	}

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		if(paramsDictionary.ContainsKey("moveLabel"))
		{
			moveLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["moveLabel"]);
		}

		if(paramsDictionary.ContainsKey("idleLabel"))
		{
			idleLabel = ScenarioParamsConverter.ObjectToString(paramsDictionary["idleLabel"]);
		}

		if (paramsDictionary.ContainsKey("switchActivity"))
		{
			switchActivity = ScenarioParamsConverter.ObjectToBool(paramsDictionary["switchActivity"]);
		}
		if (paramsDictionary.ContainsKey("delayTime"))
		{
			delayTime = ScenarioParamsConverter.ObjectToFloat(paramsDictionary["delayTime"]);
		}
	}

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
    {
		var jsonSettings = ScenarioParamsConverter.ConvertJVars<StartDelayComponentSettings>(jVars) ?? new StartDelayComponentSettings();

		// Only the first entry of moveLabels is used, and an empty list means no move clip.
		moveLabel = jsonSettings.moveLabels.Count > 0 ? jsonSettings.moveLabels[0] : string.Empty;
		idleLabel = jsonSettings.idleLabel;
		switchActivity = jsonSettings.switchActivity;
		delayTime = jsonSettings.delayTime;
    }

	/// <summary>
	/// This parameterless overload is separate from the Invoke(string, float) used in Start; it
	/// prepares the move clip as Launch does but never sets launched.
	/// </summary>
	[CalledFromLua]
	void Invoke()
	{
		if(!string.IsNullOrEmpty(moveLabel))
		{
			wrapper = GetComponent<SwfWrapper>();
			if(!wrapper.IsPlaying)
				paused = true;
			wrapper.Play(string.Empty, moveLabel, true, false, WrapMode.Once);
			if(paused)
				wrapper.Stop();
		}
	}

	void Launch()
	{
		if(!string.IsNullOrEmpty(moveLabel))
		{
			wrapper = GetComponent<SwfWrapper>();
			// If the wrapper was idle, the move clip is set and then stopped, and paused stays
			// true, so Update holds off until the level reports CardPlaying.
			if(!wrapper.IsPlaying)
				paused = true;
			wrapper.Play(string.Empty, moveLabel, true, false, WrapMode.Once);
			if(paused)
				wrapper.Stop();
		}
		else if (switchActivity)
		{
			foreach (var component in components)
			{
				component.enabled = true;
			}
		}
		launched = true;
	}

	void Start () {
		LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
		if (switchActivity)
		{
			components.AddRange(transform.parent.GetComponentsInChildren<TouchComponent>());
			foreach (var component in components)
			{
				component.enabled = false;
			}
		}
		// Launch runs by name after delayTime seconds, e.g. 1.5 seconds after Start.
		Invoke("Launch", delayTime);
	}

	void OnDestroy ()
	{
		LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
	}

	private void OnLevelStateChanged (LevelState state)
	{
		if (state == LevelState.CardPlaying)
			paused = false;
		if (state == LevelState.CardPaused)
			paused = true;
	}

	void Update ()
	{
		if (paused || wrapper == null || !launched)
			return;

		if (!wrapper.IsPlaying)
		{
			if (!string.IsNullOrEmpty(idleLabel))
				wrapper.Play(string.Empty, idleLabel, true, false, WrapMode.Loop);
			// Clearing wrapper makes later frames return early, so the idle clip and the touch
			// re-enable happen only once.
			wrapper = null;
			if(switchActivity)
			{
				foreach (var component in components)
				{
					component.enabled = true;
				}
			}
		}
	}
}
