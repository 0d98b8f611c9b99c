/*
 * Moves the object in local space along a route from a start point to an end point, with the route
 * built as a spline through those two points. A "9982" Lua table or JSON config sets a looping
 * route, and the object can begin part-way along it on the first pass. A "12179" JSON config
 * instead waits for card success or fail notifications and then makes one move by a configured
 * offset. The MoveObject coroutine and the level state handler share the paused flag. SetParams
 * must run before Start, because Start reads startPoint and endPoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LuaInterface;
using Newtonsoft.Json.Linq;

/// <summary>
/// Релизация движения по произовльному пути
/// Сопла, пример 407472, 431237, 431245
/// </summary>
public class CustomMovementComponent : BaseComponent, IScenarioParamsSetter
{
	/// <summary>
	/// cashedStartPoint keeps the full-route start while startPoint may be moved forward along the
	/// route; a zero value means there is nothing to restore.
	/// </summary>
	Vector3 startPoint, cashedStartPoint, endPoint, currentPosition;
	bool paused;
	/// <summary>
	/// positionOnRoute is a fraction from 0 to 1 of the route; speed is in local units per second.
	/// </summary>
	float positionOnRoute, distance, speed = 100.0f;
	Transform cachedTransform;
	SplineMovement spline;

	// 12179
	public bool moveOnStart = true;
	/// <summary>
	/// Filled only by the "12179" branch of SetParamsFromJVars; OnCardSuccess and OnCardFail read
	/// its offsets.
	/// </summary>
	MoveToObserverFromLuaSettings observerSettings;

	#region VARS

	public float Speed
	{
		set{ speed = value; }
		get{ return speed; }
	}

	#endregion

	/// <summary>
	/// Moves startPoint forward by positionOnRoute. For example, start (0,0), end (100,0) and
	/// positionOnRoute 0.5 give a first pass from (50,0) that lasts 0.5 s at speed 100.
	/// </summary>
	void InitMovementSettings()
	{
		spline = new SplineMovement();
		distance = Vector3.Distance(startPoint, endPoint);
		cachedTransform = transform;
		cashedStartPoint = startPoint;
		startPoint = Vector3.Lerp(startPoint, endPoint, positionOnRoute);
		var swf = GetComponent<SwfWrapper>();
		Vector2[] points = {startPoint, endPoint};
		spline.InitSplineSettings(points, false);
		// The move starts paused if the animation is not playing, and stays paused until the level
		// state changes to CardPlaying.
		if (!swf.IsPlaying)
			paused = true;
	}

	void Start()
	{
		LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
		// The "12179" config clears moveOnStart, so here Start only subscribes to level state
		// changes and the card notifications start the movement.
		if (!moveOnStart)
			return;
		StartMovement();
	}

	void StartMovement()
	{
		InitMovementSettings();
		StartCoroutine(MoveObject());
	}

	void OnDestroy()
	{
		LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
	}

	void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.CardPlaying)
			paused = false;

		if (state == LevelState.CardPaused)
			paused = true;
	}

	IEnumerator MoveObject()
	{
		float startTime, time;
		// The duration is distance divided by speed. If start and end are the same point, the time
		// is 0 and the loop body never runs.
		time =  Vector2.Distance(startPoint, endPoint) / speed;
		startTime = Time.time;
		while(Time.time - startTime < time)
		{
			// While paused, startTime is pushed forward by each frame's deltaTime, so the elapsed
			// fraction stays where it was when the pause began.
			if(!paused)
			{
				float moveTime = (Time.time - startTime) / time;
				// Interpolate gets the fraction of the duration that has passed, from 0 to 1.
				currentPosition = spline.Interpolate(moveTime);
				cachedTransform.localPosition = currentPosition;
			}
			else
				startTime += Time.deltaTime;
			yield return null;
		}
		// After every pass the object is put back at the start. A new pass begins only while
		// moveOnStart is true, so the observer mode moves once.
		PlaceOnStart();
		yield return null;
		if (moveOnStart)
			StartCoroutine(MoveObject());
	}

	void PlaceOnStart()
	{
		// The first pass may have started part-way along the route, so the full route is restored
		// once here, and later loops run from the real start.
		if(cashedStartPoint != Vector3.zero)
		{
			startPoint = cashedStartPoint;
			cashedStartPoint = Vector3.zero;
			Vector2[] points = {startPoint, endPoint};
			spline.InitSplineSettings(points, false);
		}
		transform.localPosition = startPoint;
	}

	#region LUA_VARS

	protected class SplineMovementFromLuaSettings
	{
		public List<List<int>> points = new List<List<int>>();
		public List<int> positionOnRoute = new List<int>();
	}

	protected class MoveToObserverFromLuaSettings
	{
		public int speed;
		public List<int> positionAddCardSuccess = new List<int>();
		public List<int> positionAddCardFail = new List<int>();
	}

	void SetFromLuaSplineSettings(List<List<int>> points, List<int> posOnRoute)
	{
		// The route takes two or three points; any other count leaves the route as it was.
		if (points.Count < 1 || points.Count > 3)
			return;

		// hack - if we get 3 points - we should use it and 3rd
		// point becomes the end point
		if (points.Count == 3) {
			// With three points the third one becomes the end point, and the middle point is
			// dropped.
			points[1] = points[2];
			points.RemoveAt(2);
		}

		int[] center = new int[2] { 512, 384 };
		// Config coordinates are shifted by the fixed center (512, 384) into local space.
		float[] startPoint = {(points[0][0] - center[0]), (points[0][1] - center[1])};
		float[] endPoint = {(points[1][0] - center[0]), (points[1][1] - center[1])};

		this.startPoint = new Vector3(startPoint[0], startPoint[1], 0.0f);
		this.endPoint = new Vector3(endPoint[0], endPoint[1], 0.0f);

		if (posOnRoute != null && posOnRoute.Count > 0) {
			// The list holds a denominator first, then a numerator; for example [4, 1] gives a
			// start at 0.25 of the route.
			positionOnRoute = posOnRoute[1] / (float)posOnRoute[0];
		}
	}

	public void SetParamsFromLua(Dictionary<string, object> paramsDictionary, string fileName, Entity item)
	{
		// Only the "9982" config is read from Lua; it reads each point as a two-element table of
		// integers.
		if (fileName == "9982")
		{
			var points = new List<List<int>>();
			var pointsPerRoute = new List<int>();
			if (paramsDictionary.ContainsKey("points"))
			{
				var luaPoints = paramsDictionary["points"] as LuaTable;
				foreach(LuaTable p in luaPoints.Values)
				{
					var pInt = new List<int>{
						(int)p[0],
						(int)p[1]
					};
					points.Add(pInt);
				}
			}

			if(paramsDictionary.ContainsKey("positionOnRoute"))
			{
				var luaPositionOnRoute = paramsDictionary["positionOnRoute"] as LuaTable;
				foreach(var pos in luaPositionOnRoute.Values)
				{
					pointsPerRoute.Add ((int)pos);
				}
			}
			SetFromLuaSplineSettings(points, pointsPerRoute);
		}
	}

	public void SetParamsFromJVars(JObject jVars, string fileName, Entity item)
	{
		if (fileName == "9982") {
			var spline = ScenarioParamsConverter.ConvertJVars<SplineMovementFromLuaSettings>(jVars) ?? new SplineMovementFromLuaSettings();
			SetFromLuaSplineSettings(spline.points, spline.positionOnRoute);
		}
		else if (fileName == "12179") {
			observerSettings = ScenarioParamsConverter.ConvertJVars<MoveToObserverFromLuaSettings>(jVars) ?? new MoveToObserverFromLuaSettings();
			moveOnStart = false;

			// In observer mode the route starts at the object's current local position, and each
			// card result adds its own offset to it.
			startPoint = transform.localPosition;

			NotificationCenter.Instance.AddObserver (this, OnCardSuccess, NotificationName.ON_CARD_SUCCESS);
			NotificationCenter.Instance.AddObserver (this, OnCardFail, NotificationName.ON_CARD_FAIL);
		}

	}

	#endregion

	//move to observer
	void ObserverSetUpStartMovement(List<int> addPositionArr)
	{
		if (addPositionArr == null || addPositionArr.Count < 2)
			return;

		var addPosition = new Vector3(addPositionArr[0], addPositionArr[1], 0.0f);

		// The offset is relative to the start, so for example (0, 50) gives a move 50 units up
		// from startPoint.
		endPoint = startPoint + addPosition;

		StartMovement();
	}

	void OnCardSuccess(Notification n)
	{
		ObserverSetUpStartMovement(observerSettings.positionAddCardSuccess);
	}

	void OnCardFail(Notification n)
	{
		ObserverSetUpStartMovement(observerSettings.positionAddCardFail);
	}
}
