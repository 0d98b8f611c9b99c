/*
 * Checks the Lua scenario of level 103, where a ball dropped in the basket is aligned to it and
 * the card answers. It also checks alignment by hotspot, Lua vars copied into entity parameters,
 * and a scenario with empty vars still starting. The level tests open level 103 through
 * LevelTests.OpenLevel and drag the red ball onto the basket.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LuaTests
{
	[Fact]
	public void BasketScenarioAlignsTheDroppedBallAndAnswers()
	{
		LevelTests.OpenLevel("103");
		Transform ball = GameObject.Find("red_red").transform;

		EngineHost.Drag(380, 520, 840, 240);
		EngineHost.Frames(15);

		// The basket at (100, -60), the ball's top (40 up, set from Lua) and the vars' positionAdd (0, 30).
		Assert.Equal(new Vector3(100, -70, 2).ToString(), ball.localPosition.ToString());
		Assert.Equal("Well done!", GameObject.Find("Card_c103").GetComponent<CardComponent>().InGameUIobject.GetComponent<GUIGame>().textFiled.text);
	}

	[Fact]
	public void BasketAnchorsTheBallsCornerAtTheHotspot()
	{
		// The basket at (100, -60) and positionAdd (0, 30); the ball is 80 by 80, so its right-top
		// corner at the basket puts its centre 40 left and 40 down, its left-bottom corner 40 right and 40 up.
		var expected = new Dictionary<ObjectHotspot, Vector3> { { ObjectHotspot.RightTop, new Vector3(60, -70, 2) }, { ObjectHotspot.LeftBottom, new Vector3(140, 10, 2) } };
		// Level 103 is reopened for each hotspot, so the align mode set in one pass does not carry
		// into the next.
		foreach (var hotspot in expected)
		{
			LevelTests.OpenLevel("103");
			GameObject.Find("basket_basket").GetComponent<ZoneAlignmentComponent>().SetAlignMode(0, (int)hotspot.Key);
			Transform ball = GameObject.Find("red_red").transform;

			EngineHost.Drag(380, 520, 840, 240);
			EngineHost.Frames(15);

			Assert.Equal(hotspot.Value.ToString(), ball.localPosition.ToString());
		}
	}

	[Fact]
	public void LuaVarsSetTheEntityParams()
	{
		Entity entity = new Entity();
		// The vars text is evaluated as a Lua table by a fresh interpreter.
		Dictionary<string, object> vars = ScenarioParamsConverter.GetScenarioVarsFromLua("{maxObjects = 2}", new LuaInterface.Lua());

		new GameObject("zone").AddComponent<EntityComponent>().SetParamsFromLua(vars, "13420", entity);

		Assert.Equal(2, entity.maxObjects);
	}

	[Fact]
	public void ScenarioWithoutVarsStarts()
	{
		// Only the engine is started; no level is loaded.
		EngineHost.Init(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()), Host.Runner.FindRoot());
		LuaScriptComponent component = new GameObject("scenario").AddComponent<LuaScriptComponent>();
		// Empty vars are the case under test.
		component.vars = string.Empty;
		component.scenario = "function InitComponentBehavior(b, c) b.onStart = function() c.gameObject.name = 'started' end end";

		// Two frames let the component start and run the scenario's onStart, which renames the
		// object.
		EngineHost.Frames(2);

		Assert.Equal("started", component.gameObject.name);
	}
}
