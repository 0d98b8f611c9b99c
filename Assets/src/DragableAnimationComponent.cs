/*
 * Gives every child that has a DragComponent a repeating scale pulse. Start builds a cubic spline
 * through four scale keyframes over 0.4 seconds and wraps each draggable transform in a
 * ScalableObject with its own random start delay. Update advances every wrapped object unless
 * pauseCounter is positive. Drag notifications stop scale writes while an object is dragged, right
 * or successful drops remove it from the pulse, and card success clears all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MathNet.Numerics.Interpolation.Algorithms;
using Newtonsoft.Json;

public class DragableAnimationComponent : BaseComponent {	
	public MathNet.Numerics.Interpolation.Algorithms.CubicSplineInterpolation interp;
	private List<ScalableObject> objects = new List<ScalableObject>();

	/// <summary>
	/// Wait in seconds between pulses; each ScalableObject reads it when it restarts.
	/// </summary>
	public float delay = 4;
	/// <summary>
	/// Range in seconds for the extra random wait before an object's first pulse.
	/// </summary>
	public Vector2 startDelay = new Vector2(0f, 0.5f);

	private List<float> timings = new List<float>();
	private List<Vector3> values = new List<Vector3>();

	/// <summary>
	/// Each cycle counts del down, then walks cTime along the shared spline until the last keyframe
	/// time. Example: delay 4 and startDelay (0, 0.5) give a first wait of 4 to 4.5 seconds, a 0.4
	/// second pulse, then 4 seconds before each later pulse.
	/// </summary>
	class ScalableObject
	{
		DragableAnimationComponent parent;
		public bool isDragging = false;
		Transform cashedTransform;
		public GameObject go;
		CubicSplineInterpolation interpolator;
		float del;
		float time;
		float cTime = 0;
		public ScalableObject(DragableAnimationComponent parent, Transform transf) {
			this.parent = parent;
			cashedTransform = transf;
			go = transf.gameObject;
		}

		void SetToStartValues()
		{
			cTime = 0;
			del = parent.delay;
		}
		public void Start()
		{
			interpolator = parent.interp;
			// A random value in milliseconds divided by 1000 yields seconds within startDelay, so
			// objects start at different times.
			float delay = UnityEngine.Random.Range((float)(parent.startDelay.x * 1000f), (float)(parent.startDelay.y * 1000f)) / 1000;
			SetToStartValues();
			del += delay;
			// Pulse length is the last keyframe time, 0.4 with the timings set in Start.
			time = parent.timings[parent.timings.Count - 1];
			cTime = 0;
		}

		void SetNewScale(Vector3 point) {
			// While dragging, spline time still advances but the scale is left alone.
			if (isDragging) return;
			cashedTransform.localScale = point;
		}

		public void Update() {
			if (del > 0) {
				del -= Time.deltaTime;
			} else {
				cTime += Time.deltaTime;
				Vector3 p = interpolator.Interpolate(cTime);
				// Past the end the cycle restarts and the scale snaps to the last keyframe, (1, 1,
				// 1).
				if (cTime >= time) {
					SetToStartValues();
					p = interpolator.Interpolate(time);
				}
				SetNewScale(p);
			}
		}
	}

	void Start()
	{
		GameObject root = transform.gameObject;
		// A multiplier of 1 leaves the timings unchanged; another value stretches or shrinks the
		// pulse.
		float timeMultiplier = 1;
		timings.Add(0);
		timings.Add(0.2f);
		timings.Add(0.3f);
		timings.Add(0.4f);
		
		// Widens by 5%, then heightens by 5%, then returns to rest.
		values.Add(new Vector3(1, 1, 1));
		values.Add(new Vector3(1.05f, 1, 1));
		values.Add(new Vector3(1, 1.05f, 1));
		values.Add(new Vector3(1, 1, 1));
		
		for (int i = 0; i < timings.Count; i++) {
			timings [i] *= timeMultiplier;
		}
		
		interp = new MathNet.Numerics.Interpolation.Algorithms.CubicSplineInterpolation(timings, values);

		List<DragComponent> tempObjects = new List<DragComponent>();
		root.GetComponentsInChildren(tempObjects);

		for (int i = 0; i < tempObjects.Count; i++) {
			ScalableObject temp = new ScalableObject(this, tempObjects [i].transform);
			temp.Start();
			objects.Add(temp);
		}

		NotificationCenter.Instance.AddObserver(this, OnDargStart, NotificationName.ON_DRAG_OBJECT_START_DRAG);
		NotificationCenter.Instance.AddObserver(this, OnDargStop, NotificationName.ON_DRAG_OBJECT_STOP_DRAG);
		NotificationCenter.Instance.AddObserver(this, OnRightDrop, NotificationName.ON_RIGHT_DROP);
		NotificationCenter.Instance.AddObserver(this, OnRightDrop, NotificationName.ON_SUCCESSFUL_DROP);
		NotificationCenter.Instance.AddObserver(this, OnCardSuccerss, NotificationName.ON_CARD_SUCCESS);
	}

	private void OnDargStart(Notification obj)
	{
		GameObject aGameObject = obj.sender.gameObject;
		for (int i = 0; i < objects.Count; i++) {
			ScalableObject temp = objects[i];
			if (aGameObject == temp.go) {
				temp.isDragging = true;
				break;
			}
		}
	}

	private void OnDargStop(Notification obj)
	{
		GameObject templatesParent = obj.sender.gameObject;
		for (int i = 0; i < objects.Count; i++) {
			ScalableObject temp = objects[i];
			if (templatesParent == temp.go) {
				temp.isDragging = false;
				break;
			}
		}
	}

	private void OnRightDrop(Notification obj)
	{
		// Matched by receiver; a removed object keeps its last written scale.
		GameObject templatesParent = obj.reciever.gameObject;
		for (int i = 0; i < objects.Count; i++) {
			ScalableObject temp = objects[i];
			if (templatesParent == temp.go) {
				objects.RemoveAt(i);
				return;
			}
		}
	}

	private void OnCardSuccerss (Notification obj) {
		// An empty list stops every pulse.
		objects = new List<ScalableObject>();
	}

	void Update() {
		// While pauseCounter is positive, delays and spline time freeze.
		if (pauseCounter > 0) {
			return;
		}

		for (int i = 0; i < objects.Count; i++) {
			objects[i].Update();
		}
	}
}
