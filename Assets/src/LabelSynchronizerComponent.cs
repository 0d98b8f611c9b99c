/*
 * When it wakes, sets the isSynchronized flag on the entity of every playable object under this
 * object's parent, so that their animations move in step.
 */
using LuaInterface;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Синхронизация анимации по движению для произвольной анимации (как в этнологх), пример 432255.
/// </summary>
public class LabelSynchronizerComponent : BaseComponent, IScenarioParamsSetter
{
	void Awake()
	{
		// Runs in Awake so the flags are set before this object's Start.
		Synchronize();
	}

	void Synchronize()
	{
		PlayableComponent[] items = transform.parent.GetComponentsInChildren<PlayableComponent>();
		foreach(PlayableComponent item in items)
		{
			// Each PlayableComponent is expected to have an EntityComponent on the same object.
			EntityComponent component = item.GetComponent<EntityComponent>();
			component.isSynchronized = true;
		}
	}

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{}
}
