/*
 * Makes the object jump along a list of objects once a set number of successful drops or right
 * taps has happened. The JSON config gives one or more paths of entity ids. Start adds a
 * JumpComponent with the width and height percentages. On the counted event the path is chosen,
 * its ids are resolved to objects, and the objects are passed as a sequence.
 */
using LuaInterface;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpOnDragSuccessComponent: BaseComponent, IScenarioParamsSetter
{
	protected class JumpOnDragSuccessComponentSettings
    {
		public int dropCount;
		public JToken jumpObjects;
		public float jumpHeightCoefficient;
		public int heightPercent;
		public int widthPercent;
		public bool checkPath;
		public float delayTime;
	}

	public int dropCount;
	public List<List<string>> jumpObjects = new List<List<string>>();
	public float jumpHeightCoefficient;
	public int heightPercent;
	public int widthPercent;
	public bool checkPath;
	public float delayTime;

	int actionCounter;
	JumpComponent jumpComp;

    public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
    {
    }

    public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		var temp = ScenarioParamsConverter.ConvertJVars<JumpOnDragSuccessComponentSettings>(jVars) ?? new JumpOnDragSuccessComponentSettings();
		dropCount = temp.dropCount;

		jumpObjects = new List<List<string>>();
		var jo = temp.jumpObjects;
		JArray ja = jo as JArray;
		if (jo != null) {
			// A single value that is not an array becomes one path.
			if (ja == null) {
				jumpObjects.Add(ScenarioParamsConverter.ConvertJTokenToListString(jo));
			} else {
				foreach (var token in ja) {
					JArray ja1 = token as JArray;
					if (ja1 == null) {
						// If any element is not an array, the whole token is added as one path and
						// the loop stops; paths added before it stay in the list.
						jumpObjects.Add(ScenarioParamsConverter.ConvertJTokenToListString(jo));
						break;
					}
					jumpObjects.Add (new List<string>(ja1.Values<string>()));
				}
			}
		}

		jumpHeightCoefficient = temp.jumpHeightCoefficient;
		heightPercent = temp.heightPercent;
		widthPercent = temp.widthPercent;
		checkPath = temp.checkPath;
		delayTime = temp.delayTime;
	}

	void Start()
	{
		// Without paths nothing is set up, so no events are counted.
		if (jumpObjects == null || jumpObjects.Count <= 0)
			return;

		jumpComp = gameObject.AddComponent<JumpComponent>();
		// For example, 50 becomes 0.5. A missing value is 0 here, which gives a multiplier of 0,
		// not the default of 1.
		jumpComp.widthMult = widthPercent / 100.0f;
		jumpComp.heightMult = heightPercent / 100.0f;
		NotificationCenter.Instance.AddObserver(this, OnSuccessfullDrop, NotificationName.ON_SUCCESSFUL_DROP);
		NotificationCenter.Instance.AddObserver(this, OnSuccessfullDrop, NotificationName.ON_RIGHT_TAP_ACTION);
	}

	int CheckPath(string id)
	{
		for (int i = 0; i < jumpObjects.Count; i++)
		{
			var path = jumpObjects[i];
			for (int j = 0; j < path.Count; j++)
			{
				if (id == path[j])
					return i;
			}
		}
		return -1;
	}
	
	void OnSuccessfullDrop(Notification n)
	{
		// The dropped entity is taken from the sender, or from the receiver if the sender has no
		// EntityComponent.
		EntityComponent drop = n.sender.GetComponent<EntityComponent>();
		if (drop == null)
			drop = n.reciever.GetComponent<EntityComponent>();

		actionCounter++;
		// Only the event whose number equals dropCount triggers a jump, so the jump happens at
		// most once.
		if (actionCounter != dropCount)
			return;

		int pathIndex = -1;
		// With checkPath, the path that contains the dropped entity's id is used; if none does,
		// the first path is used.
		if (checkPath)
			pathIndex = CheckPath(drop.entity.id);

		List<string> path = jumpObjects[0];
		if (pathIndex != -1)
			path = jumpObjects[pathIndex];

		var target = new GameObject[path.Count];
		for(int index = 0; index < target.Length; index++)
		{
			// An id that is not found leaves a null in this step.
			target[index] = jumpComp.FindTargetObject(path[index]);
		}

		if (target.Length > 0)
			jumpComp.PerformSeveralJumps(target, delayTime);
	}
}
