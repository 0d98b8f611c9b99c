/*
 * Limits dragging of the object to a rectangle given by four corner coordinates from the JSON
 * config. Start turns the corners into a rectangle in local space and passes it to the
 * DragComponent. SetParamsFromJVars must run before Start; without it, or with corner lists that
 * are too short, no limit is set.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using Newtonsoft.Json.Linq;

/// <summary>
/// Реализация для Draggable сектора в рамках третичной кнопки, 424130
/// </summary>
public class DragInBoxComponent : BaseComponent, IScenarioParamsSetter
{
	protected class DragInBoxComponentSettings
	{
		public List<int> leftTop = new List<int>();
		public List<int> rightTop = new List<int>();
		public List<int> leftBottom = new List<int>();
		public List<int> rightBottom = new List<int>();
	}

	DragInBoxComponentSettings vars;

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
	}

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		vars = ScenarioParamsConverter.ConvertJVars<DragInBoxComponentSettings>(jVars) ?? new DragInBoxComponentSettings();
	}

	void Start()
	{
		if (vars == null || vars.leftTop.Count < 1 || vars.leftBottom.Count < 2 || vars.rightTop.Count < 2 || vars.rightBottom.Count < 2)
			return;
		var entityRect = gameObject.GetComponent<EntityComponent>().GetContentRect();
		// The x and y are pulled in by half the content size. For example, leftTop x 600 with a
		// content width 100 gives 550, and after the 512 offset that is 38.
		float centerRectX = vars.leftTop[0] - entityRect.width / 2;
		float centerRectY = vars.leftBottom[1] - entityRect.height / 2;
		// For example, rightTop (800, 400), leftTop x 600 and rightBottom y 300 give a 200 by 100
		// rectangle.
		float rectWidth = vars.rightTop[0] - vars.leftTop[0];
		float rectHeight = vars.rightTop[1] - vars.rightBottom[1];
		//убираем смещение
		centerRectX -= 512;
		// The y offset is 364, not the 512 used for x.
		centerRectY -= 364;
		gameObject.GetComponent<DragComponent>().SetDragRect(new Rect(centerRectX, centerRectY, rectWidth, rectHeight));
	}
}
