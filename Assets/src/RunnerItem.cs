/*
 * Drives one falling answer item. Drop picks which figure to show and whether it is the right
 * answer, places the item above the rival and sends it along a spline path. The item grows from
 * half to full size on the way. When the path ends, control passes to a PseudoLinearMovement that
 * carries the item along the lane; that movement is set to MoveOnce and is not started while the
 * tutorial is on. Splash stops the item and plays a random right or wrong burst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Braredex.SWF;

public class RunnerItem : MonoBehaviour
{
	private const int FIGURES_COUNT = 4;

	private SplineMovement spline;
	private PseudoLinearMovement movement;
	private CustomEntityComponent customEntity;
	private CustomEntityComponent enemy;

	private float jumpTime = 0.6f;
	private float moveTime;
	private List<Texture2D> itemFigures = new List<Texture2D>();
	private Transform cachedTransform;
	private AnimationPlayer animationPlayer;
	private bool isRight;
	private bool isUp;

	public RunnerItemFigure currentFigure;

	private Vector3 itemOffset = new Vector3(0, 80);

	private Vector2[] movePointsUp = new Vector2[]
	{
		new Vector2(0,50),
		new Vector2(-150,-25),
		new Vector2(-150,200)
	};
	private Vector2[] movePointsDown = new Vector2[]
	{
		new Vector2(-150, 150),
		new Vector2(-150,-250)
	};

	private Vector2 splineTarget;

	private void Start()
	{
		cachedTransform = transform;
		moveTime = jumpTime;
		customEntity = GetComponent<CustomEntityComponent>();
		movement = gameObject.AddComponent<PseudoLinearMovement>();

		enemy = RunnerLogic.Instance.characters[1];

		animationPlayer = GetComponent<SwfWrapper>().swfAnimation;
		movement.settings = RunnerLogic.Instance.MovementSettings;
		movement.MoveOnce = true;

		CreateItemFigures();
	}

	public PseudoLinearMovement Movement
	{
		get { return movement; }
	}

	public bool IsRight
	{
		get { return isRight; }
	}

	private void CreateItemFigures()
	{
		// Slot k of itemFigures holds the first state texture of the object at index figures[k]-1.
		// A figure number chosen in Drop indexes these slots.
		int[] figures = new int[] { 2, 4, 1, 3 };
		for (int i = 0; i < FIGURES_COUNT; i++)
		{
			int id = figures[i];
			ObjectWithStates imageObj = RunnerLogic.Instance.LevelFactory.GetObjectSettings("media_objects_2", id - 1);

			string url = imageObj.states[0].animation.id;
			TextureFile tFile = Holder.ResourceLoader.GetTexture2D(url);
			itemFigures.Add(tFile.texture2D);
		}
	}

	public void CreateSpline(Vector2[] movementPoints)
	{
		spline = new SplineMovement();

		int length = movementPoints.Length;
		// Offsets are summed from the current position. For the up path starting at (0,0), the
		// points are (0,0), (0,50), (-150,25), (-300,225), and the last point becomes
		// splineTarget.
		Vector2[] points = new Vector2[length + 1];

		Vector2 start = (Vector2)cachedTransform.localPosition;
		points[0] = start;
		for (int i = 1; i <= length; i++)
		{
			points[i] = points[i - 1] + movementPoints[i - 1];
		}

		splineTarget = points[points.Length - 1];
		spline.InitSplineSettings(points, false);
		StartCoroutine(MoveBySpline());
	}

	private IEnumerator MoveBySpline()
	{
		float accumulatedTime = 0f;
		Vector3 scale = Vector3.one / 2;

		while (accumulatedTime < moveTime)
		{
			if (!RunnerLogic.Instance.paused)
			{
				accumulatedTime += Time.deltaTime;
				float t = accumulatedTime / moveTime;

				Vector2 currentPosition = spline.Interpolate(t);
				cachedTransform.localPosition = currentPosition;
				// Scale runs from 0.5 at t=0 to 1 at t=1.
				cachedTransform.localScale = scale + Vector3.one * (t / 2);
			}
			yield return null;
		}

		cachedTransform.localPosition = splineTarget;
		yield return null;

		spline = null;
		StartLinearMovement();
	}

	private void StartLinearMovement()
	{
		movement.CustomizeMovementSettings();
		// With the tutorial on, the item waits where the spline left it, because Move is never
		// called here.
		if(!RunnerLogic.Instance.TutorialOn)
		{
			movement.SetPauseObject(false);
			movement.Move();
		}
	}

	public void Splash()
	{
		string name = isRight ? "right_" : "wrong_";

		// Picks variant 0 or 1 of the right or wrong clip.
		int variant = Random.value > 0.5f ? 1 : 0;
		movement.StopMovement();
		customEntity.SetState(name + variant, WrapMode.Once, false, true, true);
	}

	public void Drop()
	{
		if(movement != null)
		{
			movement.StopMovement();
		}

		int number;

		// Tutorial step 1 shows the figure one below the current question, or figure 1 when that
		// would be negative, so the item is always wrong. Step 2 shows the current question, so it
		// is right. Only outside the tutorial do the figure and the up or down path come from
		// Random; in the tutorial, isUp keeps its previous value, false at first.
		if(RunnerLogic.Instance.TutorialCounter == 1)
		{
			number = RunnerLogic.Instance.currentQuestion - 1;
			if(number < 0)
			{
				number = 1;
			}
		}
		else if(RunnerLogic.Instance.TutorialCounter == 2)
		{
			number = RunnerLogic.Instance.currentQuestion;
		}
		else
		{
			// The result stays in 0 to 3, the valid indices of itemFigures.
			number = (int)(Random.value * 10) % FIGURES_COUNT;
			isUp = Random.value > 0.5f ? true : false;
		}

		isRight = (number == RunnerLogic.Instance.currentQuestion) ? true : false;

		customEntity.SetState("idle", WrapMode.Loop, false, true, true);
		// The item starts 80 units above the rival's current spot.
		cachedTransform.localPosition = enemy.transform.localPosition + itemOffset;
		animationPlayer.CustomTextureFront = itemFigures[number];

		Vector2[] points = isUp ? movePointsUp : movePointsDown;

		CreateSpline(points);
	}
}
