/*
 * Scrolls the orthographic map camera horizontally. It uses mouse drags on Windows, macOS and web
 * platforms and touches elsewhere. Update starts a swipe on a press or on the first touch. While
 * the pointer is held, the camera follows after the pointer leaves a 10-pixel dead zone, and
 * recent per-frame deltas are queued. After release, those deltas become a decaying velocity that
 * keeps the camera coasting. Swipe moves and frame changes go through SetCameraPos, which keeps
 * the visible width inside 0..mainMapSize. The Focus methods tween Camera.main toward chapters,
 * levels or the player, and counter tracks chapter steps away from the last played chapter.
 */
using Braredex.AppServer;
using Weldano.View.Tween;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class SwipeCamera : OptimizedMonoBehaviour
{
	/// <summary>
	/// Pointer position in screen pixels; for touches it is advanced by per-finger deltas rather
	/// than read from one finger, so changing fingers does not make it jump.
	/// </summary>
	private Vector2 lastInputPosition = Vector2.zero;
	private Vector2 startSwipePosition = Vector2.zero;
	private Vector2 prevSwipePosition = Vector2.zero;
	/// <summary>
	/// A touch swipe starts only when this count goes from 0 to at least 1.
	/// </summary>
	private int prevTouchesCount;
	private bool mousePressed;
	private bool swipeInProcessing;
	private bool swipeOutOfDeathZone;
	private Camera cam;
	private Transform camTransform;
	public float mainMapSize = 1024f;
	/// <summary>
	/// Recent per-frame drag deltas that MoveSmoothAfterTouch averages into a coasting velocity.
	/// </summary>
	private Queue<Vector2> deltas = new Queue<Vector2>(5);
	private Vector2 lastDelta = Vector2.zero;
	private const float SWIPE_DWATH_ZONE = 10f;
	/// <summary>
	/// Screen pixels per world unit, set in Start as half the screen height divided by
	/// orthographicSize; 1536 px with size 384 gives 2.
	/// </summary>
	private float cameraScaleCorrection = 1f;
	/// <summary>
	/// Last seen position per finger id, used to turn touch movement into deltas.
	/// </summary>
	private Dictionary<int, TouchData> touchDatas = new Dictionary<int, TouchData>();
	private int lastFingerId;
	/// <summary>
	/// Chapter steps away from the last played chapter's index, used by FocusOnNextChapter and
	/// FocusOnPreviosChapter.
	/// </summary>
	private int counter;

	/// <summary>
	/// Set in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static SwipeCamera Instance
	{
		get;
		private set;
	}

	public void Awake()
	{
		Instance = this;
		this.cam = base.GetComponent<Camera>();
		this.camTransform = this.cam.transform;
	}

	public void Start()
	{
		// Clamping 0 puts the camera at the map's left edge.
		SetCameraPos(0f);
		float halfScreenHeight = Screen.height / 2f;
		float orthographicSize = Camera.main.orthographicSize;
		this.cameraScaleCorrection = halfScreenHeight / orthographicSize;
	}

	private void OnEnable()
	{
		ResolutionManager.Instance.OnFrameChanged += OnFrameChanged;
	}

	private void OnDisable()
	{
		ResolutionManager.Instance.OnFrameChanged -= OnFrameChanged;
	}

	/// <summary>
	/// On desktop and web platforms, the mouse button starts a swipe without checking InputBlocker.
	/// Elsewhere, a touch starts one only if an InputBlocker exists and is not blocked.
	/// </summary>
	public void Update()
	{
		if ((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.WindowsPlayer) || (Application.platform == RuntimePlatform.WindowsWebPlayer) || (Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.OSXPlayer)
			|| (Application.platform == RuntimePlatform.OSXWebPlayer) || (Application.platform == RuntimePlatform.WebGLPlayer))
		{
			if (Input.GetMouseButtonDown(0) && !mousePressed)
			{
				mousePressed = true;
				lastInputPosition = Input.mousePosition;
				startSwipePosition = Input.mousePosition;
				prevSwipePosition = Input.mousePosition;
				OnStartSwipe();
			}
			if (mousePressed)
			{
				lastInputPosition = Input.mousePosition;
			}
			if (Input.GetMouseButtonUp(0))
			{
				mousePressed = false;
			}
		}
		else if (prevTouchesCount == 0 && Input.touchCount >= 1 && InputBlocker.Instance && !InputBlocker.Instance.Blocked)
		{
			lastInputPosition = Input.touches[0].position;
			startSwipePosition = Input.touches[0].position;
			prevSwipePosition = Input.touches[0].position;
			OnStartSwipe();
		}

		// A block during a swipe ends it. Otherwise the camera follows directly while the mouse is
		// held or the newest touch's finger id is at least lastFingerId. Once released, it coasts
		// only if the dead zone had been left.
		if (swipeInProcessing)
		{
			if (InputBlocker.Instance && InputBlocker.Instance.Blocked)
			{
				OnFinishSwipe();
			}
			else
			{
				CheckTouches();
				if (mousePressed || (Input.touchCount >= 1 && Input.touches[Input.touchCount - 1].fingerId >= lastFingerId))
				{
					MoveDirectlyByTouch();
				}
				else if (swipeOutOfDeathZone)
				{
					MoveSmoothAfterTouch();
				}
			}
		}

		// Recorded after handling so the next frame can detect the 0 to 1 transition.
		this.prevTouchesCount = Input.touchCount;
	}

	/// <summary>
	/// Runs only when fewer touches are active than fingers are tracked, dropping entries whose ids
	/// are not among the current touches; the outer loop repeats that pass once per touch.
	/// </summary>
	private void CheckTouches()
	{
		if (Input.touchCount >= touchDatas.Count)
		{
			return;
		}

		var fingerIds = Input.touches.Select(t => t.fingerId);
		for (int w = 0; w < fingerIds.Count(); w++)
		{
			for (int k = 0; k < touchDatas.Count(); k++)
			{
				if (!fingerIds.Contains(touchDatas.ElementAt(k).Key))
				{
					touchDatas.Remove(touchDatas.ElementAt(k).Key);
				}
			}
		}
	}

	/// <summary>
	/// Follows the newest touch. A finger seen for the first time is registered at its current
	/// position, so its first delta is zero. Example: a finger moving from (100,50) to (130,50)
	/// adds 30 to lastInputPosition.x.
	/// </summary>
	private void MoveDirectlyByTouch()
	{
		if (Input.touchCount >= 1)
		{
        lastFingerId = Input.touches[Input.touchCount - 1].fingerId;
		
		Touch t = Input.touches[Input.touchCount - 1];
		if (!touchDatas.ContainsKey(t.fingerId))
		{
			touchDatas.Add(t.fingerId, new TouchData { currentTouch = t, lastPosition = t.position });
		}
        
        lastInputPosition += t.position - touchDatas[t.fingerId].lastPosition;
        touchDatas[t.fingerId].lastPosition = t.position;
		}

        // The frame that first leaves the dead zone only arms the swipe and resets
        // prevSwipePosition, so the camera does not jump by the 10 pixels already travelled.
        if ((lastInputPosition - startSwipePosition).magnitude > SWIPE_DWATH_ZONE && !swipeOutOfDeathZone)
        {
            swipeOutOfDeathZone = true;
            prevSwipePosition = lastInputPosition;
        }
        else if (swipeOutOfDeathZone)
        {
            // The camera moves opposite to the drag, in world units: dragging right by 30 px with
            // a scale of 2 moves it 15 units left, so the map follows the finger.
            float newX = camTransform.position.x - (lastInputPosition.x - prevSwipePosition.x) / this.cameraScaleCorrection;
            SetCameraPos(newX);

			this.lastDelta = this.prevSwipePosition;
            prevSwipePosition = lastInputPosition;

            // Dequeues when more than five entries are present before enqueuing, so the queue
            // holds at most six deltas.
            if (deltas.Count > 5)
            {
                deltas.Dequeue();
            }
			this.lastDelta = this.prevSwipePosition - this.lastDelta;
			deltas.Enqueue(this.lastDelta);
        }
	}
	
	/// <summary>
	/// On the first coasting frame, the queue is summed and divided by a fixed 5 regardless of its
	/// count: deltas 10, 20, 30 give 12. The result is scaled by 0.9 until it is no larger than
	/// Screen.dpi.
	/// </summary>
	private void MoveSmoothAfterTouch()
	{
		float DPI = Screen.dpi;
		if (deltas.Count > 0)
		{
			Vector2 sum = Vector2.zero;
			while (deltas.Count > 0)
			{
				sum += deltas.Dequeue();
			}
			this.lastDelta = sum / 5;
		}
		this.deltas.Clear();
		while (this.lastDelta.magnitude > DPI)
		{
			lastDelta *= 0.9f;
		}
		// Step counts 60 fps frames elapsed, with a floor of 1, so slow frames travel farther.
		float step = Time.deltaTime * 60f;
		if (step < 1)
		{
			step = 1;
		}
		// The velocity decays by 3% per call; with lastDelta 12, scale 1 and 60 fps, the first
		// move is 11.64 units.
		Vector2 newDelta = lastDelta * 0.97f;

		Vector2 newPos = (Vector2)this.camTransform.position - newDelta * step / this.cameraScaleCorrection;
		SetCameraPos(newPos.x);
		this.lastDelta = newDelta;
		if (this.lastDelta.magnitude < 1f)
		{
			deltas.Clear();
		}
	}

	/// <summary>
	/// Targets the last chapter view and sets counter so that chapterIndex + counter equals the
	/// last index. x is the chapter's x plus the half view width, clamped to [0, mainMapSize -
	/// width], and reached by a 0.35 s tween.
	/// </summary>
	private void FocusOnLastChapter()
	{
		Chapter chapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();
		int chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(chapter.id));
		ChapterView ch = courseView.chapterViews[courseView.chapterViews.Count - 1];
		if (ch == null)
		{
			return;
		}
		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float x = Mathf.Clamp(ch.transform.position.x + width, 0f, this.mainMapSize - width);
		counter = courseView.chapterViews.Count - 1 - chapterIndex;
		Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
	}

	private void FocusOnFirstChapter()
	{
		Chapter chapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();

		int chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(chapter.id));
		ChapterView ch = courseView.chapterViews[0];
		if (ch == null)
		{
			return;
		}

		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float x = Mathf.Clamp(ch.transform.position.x + width, 0f, this.mainMapSize - width);
		
		// Makes chapterIndex + counter equal 0, the first chapter.
		counter = -chapterIndex;
		Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
	}

	/// <summary>
	/// Steps one chapter right of chapterIndex + counter and returns if that index is out of range.
	/// Example: last played chapter at index 2 with counter 0 targets index 3 and leaves counter at
	/// 1.
	/// </summary>
	private void FocusOnNextChapter()
	{
		Chapter chapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();
		int chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(chapter.id));

		if (chapterIndex + counter + 1 < 0 || chapterIndex + counter + 1 > courseView.chapterViews.Count - 1)
		{
			return;
		}

		ChapterView ch = courseView.chapterViews[chapterIndex + counter + 1];
		if (ch == null)
		{
			return;
		}
		float width = Camera.main.orthographicSize*Camera.main.aspect;
		float x = Mathf.Clamp(ch.transform.position.x + width, 0f, this.mainMapSize - width);
		
		counter++;
		Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
	}

	/// <summary>
	/// Unlike the other focus methods, the half width is added after clamping the chapter's x.
	/// </summary>
	private void FocusOnPreviosChapter()
	{
		Chapter chapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();
		int chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(chapter.id));
		if (chapterIndex + counter - 1 < 0 || chapterIndex + counter - 1 > courseView.chapterViews.Count - 1)
		{
			return;
		}
		ChapterView ch = courseView.chapterViews[chapterIndex + counter - 1];
		if (ch == null)
		{
			return;
		}

		float width = Camera.main.orthographicSize*Camera.main.aspect;
		float x = Mathf.Clamp(ch.transform.position.x, 0f, this.mainMapSize - width);
		
		counter--;
		Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x + width, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
	}

	/// <summary>
	/// Ends any current swipe first so a previous coast stops before the new drag begins.
	/// </summary>
	protected virtual void OnStartSwipe()
	{
		OnFinishSwipe();
		this.swipeInProcessing = true;
	}

	protected virtual void OnFinishSwipe()
	{
		this.deltas.Clear();
        lastFingerId = 0;
		this.swipeInProcessing = false;
		this.swipeOutOfDeathZone = false;
	}

	private void OnFrameChanged()
	{
		// Re-applies the clamp to the current x using the camera's present size and aspect.
		SetCameraPos(this.cam.transform.position.x);
	}

	/// <summary>
	/// The half-width visible is orthographicSize * aspect, and x is kept between it and
	/// mainMapSize minus it. Example: size 384, aspect 4/3 and map 1024 give a half-width of 512,
	/// so x is pinned at 512.
	/// </summary>
	private void SetCameraPos(float x)
	{
		Vector3 position = new Vector3(x, this.camTransform.position.y, this.camTransform.position.z);
		Vector2 size = new Vector2(this.cam.orthographicSize * this.cam.aspect, this.cam.orthographicSize); // то, что видно в кадре
		position.x = Mathf.Clamp(position.x, size.x, this.mainMapSize - size.x);
		this.camTransform.position = position;
	}

	/// <summary>
	/// Uses the same bounds as SetCameraPos but reads Camera.main, optionally tweening over 0.35 s.
	/// </summary>
	public void FocusOnPlayer(bool animated)
	{
		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float x = Mathf.Clamp(MapLogic.Instance.mapCharacter.Position.x, width, this.mainMapSize - width);
		if (animated)
		{
			Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
		}
		else
		{
			Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
	}

	/// <summary>
	/// Chapters are laid end to end, so the map width is the sum of their widths; an empty course
	/// gives 0.
	/// </summary>
	public void LimitSwipeCamera()
	{
		int size = 0;
		foreach (Chapter item in GameModel.Map.course.chapters)
		{
			size += item.width;
		}
		this.mainMapSize = size;
	}

	public void FocusOnLevel(string levelId)
	{
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();
		LevelView level = courseView.GetLevelView(levelId);
		if (level == null)
		{
			return;
		}
		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float x = Mathf.Clamp(level.transform.position.x, width, this.mainMapSize - width);
		Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
	}

	/// <summary>
	/// An unknown chapter id falls back to the chapter containing the last played level; a missing
	/// view gives index -1 and returns.
	/// </summary>
	public void FocusOnChapterById(string chapterId, bool animate = true)
	{
		Chapter chapter = GameModel.Map.course.GetChapter(chapterId);
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();
		
		int chapterIndex = 0;
		if (chapter != null)
		{
			chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(chapter.id));
		}
		else
		{
			chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId).id));
		}
		if (chapterIndex < 0 || chapterIndex > courseView.chapterViews.Count-1)
		{
			return;
		}
		ChapterView ch = courseView.chapterViews[chapterIndex];
		this.FocusOnChapter(animate, ch);
	}

	/// <summary>
	/// A non-numeric or out-of-range index falls back to the last played level's chapter.
	/// </summary>
	public void FocusOnChapterByIndex(string index, bool animate = true)
	{
		CourseView courseView = UnityEngine.Object.FindObjectOfType<CourseView>();

		int chapterIndex = 0;
		bool result = int.TryParse(index, out chapterIndex);
		if (!result || chapterIndex < 0 || chapterIndex > courseView.chapterViews.Count - 1)
		{
			chapterIndex = courseView.chapterViews.IndexOf(courseView.GetChapterView(GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId).id));
		}
		ChapterView ch = courseView.chapterViews[chapterIndex];
		this.FocusOnChapter(animate, ch);
	}

	/// <summary>
	/// Puts the view's left edge at the chapter's x, clamped like the other focus methods, and also
	/// increments counter.
	/// </summary>
	private void FocusOnChapter(bool animate, ChapterView ch)
	{
		if (ch == null)
		{
			return;
		}
		float width = Camera.main.orthographicSize * Camera.main.aspect;
		float x = Mathf.Clamp(ch.transform.position.x + width, 0f, this.mainMapSize - width);
		this.counter++;
		if (animate)
		{
			Tweener.MoveTo(Camera.main.transform, new TweenToData(new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z), 0.35f, 0f, null));
		}
		else
		{
			Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
	}

	/// <summary>
	/// Clears the mouse-held flag and ends the swipe, so dragging resumes only on the next button
	/// press.
	/// </summary>
	public void DisableByMousePressed()
	{
		this.mousePressed = false;
		OnFinishSwipe();
	}
}
