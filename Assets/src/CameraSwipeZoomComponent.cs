/*
 * Drives an orthographic camera from mouse or touch input: one pointer pans the view, two pointers
 * pinch-zoom around their midpoint, and the mouse wheel changes the size directly. Each LateUpdate
 * fills the fingers list, which is emptied while input is blocked. UpdatePinchPan then picks a
 * mode from the finger count, and UpdateEffects runs the animations that follow a release. On
 * release the camera eases back inside activeField and into the activeFieldZoomBorderValues size
 * range, or else coasts on averaged swipe or pinch deltas. Size and position are read from
 * PlayerPrefs in Awake and written back, clamped, in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CameraSwipeZoomComponent : MonoBehaviour
{
	#region CONST_FIELDS

	/// <summary>
	/// Divides the smallest size that covers activeField to give the lowest settled size; for
	/// example 320 becomes 160.
	/// </summary>
	float maxZoom = 2.0f;
	Vector2 realMapSize = new Vector2 (1316f, 844f);
	/// <summary>
	/// Added to the width and height of contentSize before realMapSize caps them.
	/// </summary>
	Vector2 contentBorderZone = new Vector2(100f, 100f);
	/// <summary>
	/// Rectangle centred on the world origin that the camera settles back into after input ends and
	/// that saved positions are clamped to.
	/// </summary>
	Vector2 activeField = new Vector2(1024f, 640f);
	/// <summary>
	/// Compared with ScreenToWorldPoint deltas, so it is measured in world units.
	/// </summary>
	const float SWIPE_DEATH_ZONE = 10f;
	/// <summary>
	/// Compared with changes in the pixel distance between two fingers.
	/// </summary>
	const float PINCH_DEATH_ZONE = 10f;
	/// <summary>
	/// Both limits are overwritten in CalculateCamSize and bound the size only during a pinch; this
	/// range contains activeFieldZoomBorderValues, so a pinch can overshoot and then snap back.
	/// </summary>
	float minContentFieldCamSize = 320f;
	float maxContentFieldCamSize = 600f; //will be calculated later. should be free space for dots and character
	float MIN_ZOOM_FINGERS_DISTANCE = 0.5f; //in dp, will be recalculated for dpi
	/// <summary>
	/// Divided by dpi in CorrectRestrictionsByDpi; at 300 dpi it becomes 0.001, so spreading the
	/// fingers by 100 px gives a scale factor of 1.1.
	/// </summary>
	float ZOOM_SPEED_COEF = 0.3f;
	float ZOOM_SMOOTH_COEF = 0.2f;
	/// <summary>
	/// A wheel axis value of 0.1 adds 10 units to the size, and positive values zoom out.
	/// </summary>
	float MOUSE_SCROLL_SENSITIVITY = 100f;
	float CAM_GET_INBORDER_TIME = 0.2f;
	float CAM_ZOOM_INBORDER_TIME = 0.2f;

	#endregion

	#region SINGLETON

	public static CameraSwipeZoomComponent Instance { get; private set; }

	#endregion

	/// <summary>
	/// Bounds the camera while a finger is down (Swipe and ZoomCameraByScaleFactor clamp to it); it
	/// is built from the view at the largest settled size plus contentBorderZone, capped by
	/// realMapSize.
	/// </summary>
	private Vector2 contentSize;
	/// <summary>
	/// x is the smallest and y the largest settled size, used for wheel zoom, snap-back and saving.
	/// </summary>
	private Vector2 activeFieldZoomBorderValues;

	/// <summary>
	/// Current per-frame inertia step in world units; MoveSmoothAfterTouch shrinks it each frame.
	/// </summary>
	private Vector2 lastDelta = Vector2.zero;
	/// <summary>
	/// World-space swipe deltas of the latest frames; Swipe and EnqueueZoomDelta keep at most six
	/// entries, whatever the initial capacity.
	/// </summary>
	private Queue<Vector2> deltas = new Queue<Vector2>(5);
	/// <summary>
	/// Pinch distance changes divided by dpi.
	/// </summary>
	private Queue<float> zoomDeltas = new Queue<float>(5);

	private Camera cam;
	private Transform camTransform;

	private float invertedAspect;

	/// <summary>
	/// Every active touch id, while fingers holds at most the first two of them.
	/// </summary>
	private List<int> touchIds;
	/// <summary>
	/// Pointers driving pan and zoom; the mouse is always one Finger with id 0.
	/// </summary>
	private List<Finger> fingers;

	private float dpi;

	private float lastZoomdelta;

	/// <summary>
	/// Set on the first frame with one or two fingers; the gesture itself is only applied from the
	/// next frame.
	/// </summary>
	private bool drag;
	private bool zoom;
	private bool mousePressed;

	/// <summary>
	/// The two snap-back flags take precedence over the two smoothing flags in UpdateEffects.
	/// </summary>
	private bool moveInBordersEffect;
	private bool zoomToSreenEffect;
	private bool smoothAfterSwipe;
	private bool smoothAfterZoom;

	/// <summary>
	/// Panning, and zooming as well, starts only after movement exceeds SWIPE_DEATH_ZONE.
	/// </summary>
	private bool swipeOutOfDeathZone;
	private bool zoomOutOfDeathZone;

	/// <summary>
	/// Finger count of the previous frame, used to detect a release (n to 0) and the start of a
	/// pinch.
	/// </summary>
	private int prevFingersCount;

	private Vector3 inGameFieldCamPos = Vector3.zero;
	private float targetZoomOutCamSize;

	private float currentZoomInFieldVelocity;
	private Vector3 currentMoveInFieldVelocity = Vector2.zero;

	/// <summary>
	/// Snapshot that Swipe and ZoomCameraByScaleFactor measure from, refreshed by UpdateSwipeVars
	/// and UpdateZoomVars.
	/// </summary>
	private Vector3 lastCameraPosition;
	private Vector3 lastMidPointScreen;
	private float lastOrthographicSize;

	#region PUBLIC API

	/// <summary>
	/// CorrectRestrictionsByDpi scales fields in place, so it must run once per instance; loaded
	/// size and position are applied unclamped.
	/// </summary>
	public void Awake()
	{
		Instance = this;
		fingers = new List<Finger>();
		touchIds = new List<int>();

		cam = GetComponent<Camera>();
		camTransform = cam.transform;

		LoadCamSize();
		LoadCameraPos();
		CorrectRestrictionsByDpi();
		CalculateCamSize();
	}

	bool blocked = false;
	/// <summary>
	/// While true, LateUpdate drops every pointer each frame, but running effects still play out.
	/// </summary>
	public void SetMapBlocker(bool block)
	{
		blocked = block;
	}

	#endregion

	private void CorrectRestrictionsByDpi()
	{
		dpi = Screen.dpi;
		MIN_ZOOM_FINGERS_DISTANCE *= dpi;
		ZOOM_SPEED_COEF /= dpi;
	}

	/// <summary>
	/// Returns the floored orthographic size at which the view covers size on both axes; for
	/// 1024x640 on a 1920x1080 screen, height_part is 320 and width_part is 512*0.5625=288, so the
	/// result is 320.
	/// </summary>
	private float GetMinSize(Vector2 size)
	{
		invertedAspect = Screen.height / (float)Screen.width;

		float height_part = size.y * 0.5f;
		float width_part = size.x * 0.5f * invertedAspect;

		float minSize = Mathf.FloorToInt(Mathf.Max(height_part, width_part));

		return minSize;
	}

	#region ZOOM

	/// <summary>
	/// On a 1920x1080 screen: min 320 and minScreen 160; contentSize is 320*2*1.778+100 by 640+100,
	/// about 1238 by 740, within realMapSize; maxContentFieldCamSize is 370 and
	/// minContentFieldCamSize is 160*320/370, about 138; the border values are (160, 320).
	/// </summary>
	private void CalculateCamSize()
	{
		float min = GetMinSize(activeField);
		float minScreen = min / maxZoom;

		float contentSizeWidth = min * 2.0f * cam.aspect + contentBorderZone.x;
		float contentSizeHeight = min * 2.0f + contentBorderZone.y;

		contentSizeWidth = Mathf.Clamp(contentSizeWidth, 0f, realMapSize.x);
		contentSizeHeight = Mathf.Clamp(contentSizeHeight, 0f, realMapSize.y);

		contentSize = new Vector2(contentSizeWidth, contentSizeHeight);
		maxContentFieldCamSize = GetMinSize(new Vector2(1124f, 740f));
		minContentFieldCamSize = minScreen * min / maxContentFieldCamSize;
		activeFieldZoomBorderValues = new Vector2(minScreen, min);
	}

	private void OnEnable()
	{
		ResolutionManager.Instance.OnFrameChanged += OnFrameChanged;
	}

	private void OnDisable()
	{
		ResolutionManager.Instance.OnFrameChanged -= OnFrameChanged;
	}

	private void OnFrameChanged()
	{
		// The limits depend on the screen size and aspect, so they are rebuilt; the current size
		// is not clamped here.
		CalculateCamSize();
		SetCameraPos(camTransform.position);
	}

	#endregion

	#region GENERAL_CAMERA_PART

	/// <summary>
	/// Clamps x and y so that the view edges stay inside a rect centred on the origin; an axis
	/// where the view is wider than the rect is centred at 0. A negative ortSize means the current
	/// size; for example a view 1138 wide in a 1238 rect limits x to ±50.
	/// </summary>
	private Vector3 GetCorrectCameraPosInRect(Vector3 cameraPos, Vector2 rectSize, float ortSize = -1f)
	{
		if (ortSize < 0)
			ortSize = cam.orthographicSize;
		Vector2 viewSize = new Vector2(ortSize * cam.aspect * 2f, ortSize * 2f);

		float maxDeltaX = (viewSize.x - rectSize.x) / 2f;
		float maxDeltaX2 = (rectSize.x - viewSize.x) / 2f;
		float maxDeltaY = (viewSize.y - rectSize.y) / 2f;
		float maxDeltaY2 = (rectSize.y - viewSize.y) / 2f;

		// maxDeltaX is the negative bound and maxDeltaX2 the positive one.
		cameraPos.x = viewSize.x > rectSize.x ? 0f : Mathf.Clamp (cameraPos.x, maxDeltaX, maxDeltaX2);
		cameraPos.y = viewSize.y > rectSize.y ? 0f : Mathf.Clamp (cameraPos.y, maxDeltaY, maxDeltaY2);

		return cameraPos;
	}

	private void SaveCameraPos()
	{
		Vector3 posToSave = GetCorrectCameraPosInRect(camTransform.position, activeField);
		PlayerPrefs.SetFloat("camPosX", posToSave.x);
		PlayerPrefs.SetFloat("camPosY", posToSave.y);
	}

	private void LoadCameraPos()
	{
		Vector3 camPos = camTransform.position;
		if (PlayerPrefs.HasKey("camPosX"))
			camPos.x = PlayerPrefs.GetFloat("camPosX");
		if (PlayerPrefs.HasKey("camPosY"))
			camPos.y = PlayerPrefs.GetFloat("camPosY");
		camTransform.position = camPos;
	}

	private void SaveCamSize()
	{
		float size = Mathf.Clamp(cam.orthographicSize, activeFieldZoomBorderValues.x, activeFieldZoomBorderValues.y);
		PlayerPrefs.SetFloat("camSizeToSave", size);
	}

	private void LoadCamSize()
	{
		if (PlayerPrefs.HasKey ("camSizeToSave"))
			cam.orthographicSize = PlayerPrefs.GetFloat ("camSizeToSave");
	}

	/// <summary>
	/// Moves by a world-space offset, so every component of cameraPos, z included, is applied.
	/// </summary>
	private void SetCameraPos(Vector3 cameraPos)
	{
		camTransform.Translate(cameraPos - camTransform.position, Space.World);
	}

	private void OnDestroy()
	{
		SaveCamSize();
		SaveCameraPos();
	}

	#endregion

	#region INPUT

	/// <summary>
	/// Editor, desktop and web builds read the mouse, all other platforms read touches;
	/// UpdatePinchPan runs in every case, so clearing fingers triggers the release handling on this
	/// same frame.
	/// </summary>
	void LateUpdate()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor
		    || Application.platform == RuntimePlatform.OSXEditor
		    || Application.platform == RuntimePlatform.WindowsWebPlayer
		    || Application.platform == RuntimePlatform.OSXWebPlayer
		    || Application.platform == RuntimePlatform.OSXPlayer
		    || Application.platform == RuntimePlatform.WindowsPlayer
		    || Application.platform == RuntimePlatform.WebGLPlayer)
		{
			if ((InputBlocker.Instance != null && InputBlocker.Instance.Blocked) || blocked)
			{
				fingers.Clear();
				mousePressed = false;
			}
			else
			{
				GetMouseInput();
				UpdateMouseZoomControl();
			}
		}
		else
		{
			if ((InputBlocker.Instance != null && InputBlocker.Instance.Blocked) || blocked)
			{
				fingers.Clear();
			}
			else
				CheckTouches();
		}

		UpdatePinchPan();
	}

	/// <summary>
	/// Values under 0.001 are ignored; the size is clamped straight to the settled range, with no
	/// zooming toward the cursor, and the position is re-clamped unless a snap-back move is
	/// running.
	/// </summary>
	void UpdateMouseZoomControl()
	{
		float delta = Input.GetAxis("Mouse ScrollWheel");
		if (Mathf.Abs(delta) < 0.001f)
			return;

		float newCamSize = cam.orthographicSize + delta * MOUSE_SCROLL_SENSITIVITY;
		cam.orthographicSize = Mathf.Clamp(newCamSize, activeFieldZoomBorderValues.x, activeFieldZoomBorderValues.y);

		if (!moveInBordersEffect)
		{
			Vector3 posToSet = GetCorrectCameraPosInRect(camTransform.position, activeField);
			SetCameraPos (posToSet);
		}
	}

	/// <summary>
	/// The mouse can only pan, since it never adds a second Finger; releasing the button clears
	/// fingers even when no press was recorded.
	/// </summary>
	void GetMouseInput()
	{
		if (Input.GetMouseButtonDown(0) && !this.mousePressed)
		{
			this.mousePressed = true;
			var tempFinger = new Finger(0, Input.mousePosition);
			fingers.Add(tempFinger);
		}
		if (this.mousePressed)
		{
			fingers[0].currentPosition = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp(0))
		{
			fingers.Clear();
			this.mousePressed = false;
		}
	}

	/// <summary>
	/// Stationary touches are ignored; only Began, Moved, Ended and Canceled change state.
	/// </summary>
	private void CheckTouches()
	{
		Touch[] touches = Input.touches;
		foreach (var touch in touches)
		{
			switch (touch.phase)
			{
			case TouchPhase.Began:
				AddFinger(touch);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				RemoveFinger(touch);
				break;
			case TouchPhase.Moved:
				UpdateFingerPosition(touch);
				break;
			}
		}
	}

	/// <summary>
	/// A duplicate Began is logged and ignored; a third touch is recorded in touchIds but gets no
	/// Finger.
	/// </summary>
	private void AddFinger(Touch touch)
	{
		if (touchIds.Contains(touch.fingerId))
		{
			Debug.LogError("finger id " + touch.fingerId + " already added!");
		}
		else
		{
			touchIds.Add(touch.fingerId);
			if (fingers.Count < 2)
			{
				var tempFinger = new Finger(touch.fingerId, touch.position);
				fingers.Add(tempFinger);
			}
		}
	}

	/// <summary>
	/// Lifting one pinch finger leaves one Finger, so UpdatePinchPan switches to panning; an extra
	/// held touch is not moved into fingers.
	/// </summary>
	private void RemoveFinger(Touch touch)
	{
		if (!touchIds.Contains(touch.fingerId))
		{
			Debug.LogError("finger id " + touch.fingerId + " already removed or not in list!");
		}
		else
		{
			touchIds.Remove(touch.fingerId);
			Finger toFind = fingers.Find(f => f.fingerId == touch.fingerId);
			if (toFind != null)
			{
				fingers.Remove (toFind);
			}
		}
	}

	private void UpdateFingerPosition(Touch touch)
	{
		if (!touchIds.Contains(touch.fingerId))
		{
			Debug.LogError("finger id " + touch.fingerId + " no such finger to apdate in list!");
		}
		else
		{
			Finger toFind = fingers.Find(f => f.fingerId == touch.fingerId);
			if (toFind != null)
			{
				//deadzone
				if ((toFind.currentPosition - touch.position).magnitude > 1f)
				{
					toFind.currentPosition = touch.position;
				}
			}
		}
	}

	#endregion

	#region CAMERA_EFFECTS

	/// <summary>
	/// Both snap-back effects can run in the same frame and pause all inertia while they run; zoom
	/// and swipe inertia can also run together.
	/// </summary>
	void UpdateEffects()
	{
		bool isEffectNow = false;

		if (zoomToSreenEffect)
		{
			ZoomToAllowedCamSize();
			isEffectNow = true;
		}

		if (moveInBordersEffect)
		{
			MoveOutOfScreenDeathZone();
			isEffectNow = true;
		}

		if (isEffectNow)
			return;

		if (smoothAfterZoom)
		{
			ZoomSmoothAfterTouch();
		}

		if (smoothAfterSwipe)
		{
			MoveSmoothAfterTouch();
		}
	}

	/// <summary>
	/// The SmoothDamp velocities are not reset here.
	/// </summary>
	void StopAllEffects()
	{
		smoothAfterSwipe = false;
		moveInBordersEffect = false;
		zoomToSreenEffect = false;
		smoothAfterZoom = false;
	}

	/// <summary>
	/// targetCamSize lets the position target be computed for the size the camera will end at; an
	/// offset of 0.01 or less starts nothing, otherwise swipe inertia is cancelled.
	/// </summary>
	private void IsOutOfScreenDeadZoneCheck(float targetCamSize = -1f)
	{
		Vector3 posMin = GetCorrectCameraPosInRect(camTransform.position, activeField, targetCamSize);

		if ((posMin - camTransform.position).magnitude <= 0.01f)
			return;

		inGameFieldCamPos = posMin;
		moveInBordersEffect = true;
		smoothAfterSwipe = false;
	}

	/// <summary>
	/// Inertia starts only if the swipe passed its dead zone and no snap-back began; otherwise the
	/// stored deltas are dropped.
	/// </summary>
	private void CheckSwipeForFinish()
	{
		if (!drag)
			return;

		if (!moveInBordersEffect && !zoomToSreenEffect && swipeOutOfDeathZone)
		{
			smoothAfterSwipe = true;
		}
		else
		{
			deltas.Clear();
		}
		drag = false;
		swipeOutOfDeathZone = false;
	}

	/// <summary>
	/// Runs before the two finish checks on release so that the snap-back flags they test are
	/// already set.
	/// </summary>
	private void IsOutOfScreenZoomValues()
	{
		float newCamSize = Mathf.Clamp(cam.orthographicSize, activeFieldZoomBorderValues.x, activeFieldZoomBorderValues.y);
		if (Mathf.Abs(newCamSize - cam.orthographicSize) <= 0.001f)
		{
			IsOutOfScreenDeadZoneCheck();
			return;
		}

		targetZoomOutCamSize = newCamSize;
		IsOutOfScreenDeadZoneCheck(newCamSize);
		zoomToSreenEffect = true;
		smoothAfterZoom = false;
	}

	/// <summary>
	/// Zoom inertia also needs at least one recorded pinch delta.
	/// </summary>
	private void CheckZoomForFinish()
	{
		if (!zoom)
			return;

		if (!zoomToSreenEffect && !moveInBordersEffect && zoomDeltas.Count > 0)
		{
			smoothAfterZoom = true;
		}
		else
		{
			zoomDeltas.Clear();
		}
		zoom = false;
		zoomOutOfDeathZone = false;
	}

	#endregion

	#region PINCH_PAN

	/// <summary>
	/// Case 0 acts only on the frame the count drops to zero. Going from two fingers to one ends
	/// the pinch without inertia, and panning restarts from the remaining finger. Going from one to
	/// two drops the pan and its deltas; each mode's first frame only takes a snapshot.
	/// </summary>
	private void UpdatePinchPan()
	{
		switch (fingers.Count)
		{
		//user didn't touch camera
		case 0:
			if (prevFingersCount != 0)
			{
				IsOutOfScreenZoomValues();
				CheckSwipeForFinish();
				CheckZoomForFinish();
			}
			break;
		//user swiped
		case 1:
			if (drag)
			{
				Swipe();
			}
			else
			{
				StopAllEffects();
				UpdateSwipeVars();
				swipeOutOfDeathZone = false;
				drag = true;
			}

			if (zoom)
			{
				zoom = false;
				zoomOutOfDeathZone = false;
			}
			break;
		//user pinched
		case 2:
			if (prevFingersCount != 2) {
				StopAllEffects();
			}
			if (drag)
			{
				deltas.Clear ();
				drag = false;
				swipeOutOfDeathZone = false;
			}

			if (zoom)
			{
				Zoom();
			}
			else
			{
				zoom = true;
				zoomOutOfDeathZone = false;
				zoomDeltas.Clear();
				this.UpdateZoomVars();
			}
			break;
		}
		UpdateEffects();
		prevFingersCount = fingers.Count;
	}

	/// <summary>
	/// The sum is twice the world-space shift of the finger midpoint since the last snapshot;
	/// zooming begins once it exceeds SWIPE_DEATH_ZONE.
	/// </summary>
	private void CheckIfZoomSwipeAllowed()
	{
		Vector2 deltaFinger0 = (cam.ScreenToWorldPoint(fingers[0].currentPosition) - cam.ScreenToWorldPoint(fingers[0].lastPosition));
		Vector2 deltaFinger1 = (cam.ScreenToWorldPoint(fingers[1].currentPosition) - cam.ScreenToWorldPoint(fingers[1].lastPosition));

		if((deltaFinger0 + deltaFinger1).magnitude > SWIPE_DEATH_ZONE)
		{
			swipeOutOfDeathZone = true;
		}
	}

	/// <summary>
	/// GetScaleFactor runs every frame first because it is what sets zoomOutOfDeathZone.
	/// </summary>
	private void Zoom()
	{
		float distanceDelta = 0f;
		float scalefactor = GetScaleFactor(out distanceDelta);

		if (moveInBordersEffect || !zoomOutOfDeathZone)
			return;

		if (!swipeOutOfDeathZone)
		{
			CheckIfZoomSwipeAllowed();
		}
		else
		{
			EnqueueZoomDelta(distanceDelta);
			ZoomCameraByScaleFactor(scalefactor);
		}
	}

	private void UpdateZoomVars()
	{
		fingers[0].lastPosition = fingers[0].currentPosition;
		fingers[1].lastPosition = fingers[1].currentPosition;

		lastCameraPosition = camTransform.position;
		lastOrthographicSize = cam.orthographicSize;
		lastMidPointScreen = (fingers[0].lastPosition + fingers[1].lastPosition) / 2f;
	}

	/// <summary>
	/// Until the dead zone is passed the snapshot stays at touch-down, so movement adds up;
	/// afterwards Swipe refreshes it every frame, making each step incremental.
	/// </summary>
	private void UpdateSwipeVars()
	{
		fingers[0].lastPosition = fingers[0].currentPosition;
		lastCameraPosition = camTransform.position;
	}

	private void Swipe()
	{
		// The delta is mapped with the current camera, and the camera moves against it so that the
		// map follows the finger.
		Vector2 deltaPos = cam.ScreenToWorldPoint(fingers[0].currentPosition) - cam.ScreenToWorldPoint(fingers[0].lastPosition);

		if (!swipeOutOfDeathZone)
		{
			if (deltaPos.magnitude > SWIPE_DEATH_ZONE)
			{
				swipeOutOfDeathZone = true;
				zoomDeltas.Clear();
			}
			return;
		}

		Vector3 cameraPosition = lastCameraPosition;
		cameraPosition.x -= deltaPos.x;
		cameraPosition.y -= deltaPos.y;

		cameraPosition = GetCorrectCameraPosInRect(cameraPosition, contentSize);
		SetCameraPos (cameraPosition);

		if (deltas.Count > 5)
			deltas.Dequeue();

		deltas.Enqueue(deltaPos);
		UpdateSwipeVars();
	}

	private void EnqueueZoomDelta(float deltaDistance)
	{
		if (zoomDeltas.Count > 5)
			zoomDeltas.Dequeue();
		// Dividing by dpi stores the change in inches.
		zoomDeltas.Enqueue(deltaDistance / dpi);
	}

	/// <summary>
	/// For example, distance going from 200 to 260 px gives a delta of 60 and a factor of 1.06 at
	/// 300 dpi. The factor is 1 when either distance is below MIN_ZOOM_FINGERS_DISTANCE, when the
	/// change is under 2 px, or before the change exceeds PINCH_DEATH_ZONE; crossing that threshold
	/// resets the snapshot. deltaDistance is returned in pixels even when the factor is forced to
	/// 1.
	/// </summary>
	private float GetScaleFactor(out float deltaDistance)
	{
		float distanceInFinger = (fingers[0].currentPosition - fingers[1].currentPosition).magnitude;
		float lastDistanceInFinger = (fingers[0].lastPosition - fingers[1].lastPosition).magnitude;

		float distanceDelta = distanceInFinger - lastDistanceInFinger;
		float scalefactor = 1f + distanceDelta * ZOOM_SPEED_COEF;

		//if previous distance less than MIN_ZOOM_FINGERS_DISTANCE dp - take it equal to MIN_ZOOM_FINGERS_DISTANCE dp
		if (lastDistanceInFinger < MIN_ZOOM_FINGERS_DISTANCE || distanceInFinger < MIN_ZOOM_FINGERS_DISTANCE || Mathf.Abs(lastDistanceInFinger - distanceInFinger) < 2)
			scalefactor = 1f;

		if (!zoomOutOfDeathZone)
		{
			if (Mathf.Abs(distanceDelta) > PINCH_DEATH_ZONE)
			{
				UpdateZoomVars();
				zoomOutOfDeathZone = true;
			}
			else {
				scalefactor = 1f;
			}
		}
		deltaDistance = distanceDelta;

		return scalefactor;
	}

	/// <summary>
	/// Clamps to the wider pinch range; changes of 1 unit or less are skipped.
	/// </summary>
	private void SetCamNewSize(float size)
	{
		float newSize = Mathf.Clamp(size, minContentFieldCamSize, maxContentFieldCamSize);

		if(Mathf.Abs(cam.orthographicSize - newSize) > 1f)
		{
			cam.orthographicSize = newSize;
		}
	}

	/// <summary>
	/// Resizes from the snapshot size, then shifts the camera by how far the world point under the
	/// old midpoint drifted in the resize, minus the midpoint's own movement. This keeps the
	/// pinched point under the fingers; the snapshot is refreshed afterwards, so each frame's step
	/// is relative.
	/// </summary>
	private void ZoomCameraByScaleFactor(float scaleFactor)
	{
		Vector2 midPointScreen = (fingers[0].currentPosition + fingers[1].currentPosition) / 2f;
		Vector3 midMapBeginZoom = cam.ScreenToWorldPoint (lastMidPointScreen);
		SetCamNewSize (lastOrthographicSize / scaleFactor);

		Vector3 midMapAfterZoom = cam.ScreenToWorldPoint (lastMidPointScreen);
		Vector2 midPointWorldSpaceDelta = midMapBeginZoom - midMapAfterZoom;
		Vector2 focusPointWorldDeltaSpace = cam.ScreenToWorldPoint(midPointScreen) - cam.ScreenToWorldPoint(lastMidPointScreen);

		Vector3 newPosition = lastCameraPosition;
		newPosition.x -= (focusPointWorldDeltaSpace.x - midPointWorldSpaceDelta.x);
		newPosition.y -= (focusPointWorldDeltaSpace.y - midPointWorldSpaceDelta.y);

		newPosition = GetCorrectCameraPosInRect(newPosition, contentSize);
		SetCameraPos (newPosition);

		UpdateZoomVars();
	}

	#endregion

	/// <summary>
	/// Snaps once within 1 unit; a running pinch then gets a new snapshot so its next step starts
	/// from the snapped position.
	/// </summary>
	private void MoveOutOfScreenDeathZone()
	{
		if ((camTransform.position - inGameFieldCamPos).magnitude <= 1f)
		{
			moveInBordersEffect = false;
			SetCameraPos(inGameFieldCamPos);
			if(zoom)
				UpdateZoomVars();
			return;
		}

		Vector3 nextCamPos = Vector3.SmoothDamp (camTransform.position, inGameFieldCamPos, ref currentMoveInFieldVelocity, CAM_GET_INBORDER_TIME);
		SetCameraPos(nextCamPos);
	}

	private void ZoomToAllowedCamSize()
	{
		// Snaps once within 0.5 units and ends the effect.
		if (Mathf.Abs(cam.orthographicSize - targetZoomOutCamSize) < 0.5f)
		{
			cam.orthographicSize = targetZoomOutCamSize;
			zoomToSreenEffect = false;
			return;
		}

		cam.orthographicSize = Mathf.SmoothDamp (cam.orthographicSize, targetZoomOutCamSize, ref currentZoomInFieldVelocity, CAM_ZOOM_INBORDER_TIME);
	}

	/// <summary>
	/// The first call averages the queued deltas into lastDelta, whose length is then cut by 10%
	/// steps until it is at most dpi. Each frame moves by the step scaled by deltaTime*60 and
	/// shrinks it by 3%: a step of 10 falls below 0.1 after 152 frames. The result is clamped to
	/// activeField.
	/// </summary>
	private void MoveSmoothAfterTouch()
	{
		if (deltas.Count > 0)
		{
			int count = deltas.Count;
			Vector2 sum = Vector2.zero;
			while (deltas.Count > 0)
			{
				sum += deltas.Dequeue();
			}
			lastDelta = sum / count;
		}
		deltas.Clear();

		while (lastDelta.magnitude > dpi)
		{
			lastDelta *= 0.9f;
		}

		float timeScale = Time.deltaTime * 60f;

		Vector2 deltaPos = lastDelta * 0.97f;
		Vector3 cameraPosition = camTransform.position - (Vector3)deltaPos * timeScale;

		cameraPosition = GetCorrectCameraPosInRect(cameraPosition, activeField);
		SetCameraPos (cameraPosition);
		lastDelta = deltaPos;

		if (lastDelta.magnitude < 0.1f)
		{
			smoothAfterSwipe = false;
		}
	}

	/// <summary>
	/// The average inch delta times 0.2 is clamped so that one step keeps the size within the
	/// settled range; for example 0.5 in gives 0.1, and at size 300 the range is [0.9375, 1.875].
	/// The size is then divided by 1+0.097*timeScale each frame, 300 to about 273.5 at 60 fps, and
	/// spreading fingers keeps zooming in.
	/// </summary>
	private void ZoomSmoothAfterTouch()
	{
		if (zoomDeltas.Count > 0)
		{
			int count = zoomDeltas.Count;
			float sum = 0;
			while (zoomDeltas.Count > 0)
			{
				sum += zoomDeltas.Dequeue();
			}
			lastZoomdelta = sum / count * ZOOM_SMOOTH_COEF;
			lastZoomdelta = Mathf.Clamp (1f + lastZoomdelta, cam.orthographicSize / activeFieldZoomBorderValues.y, cam.orthographicSize / activeFieldZoomBorderValues.x);
			lastZoomdelta = lastZoomdelta - 1f;
		}

		zoomDeltas.Clear();

		float timeScale = Time.deltaTime * 60f;
		float deltaZoom = lastZoomdelta * 0.97f;
		float newOrtSize = cam.orthographicSize / (1f + deltaZoom * timeScale);
		float newOrtSize2 = Mathf.Clamp(newOrtSize, activeFieldZoomBorderValues.x, activeFieldZoomBorderValues.y);
		cam.orthographicSize = newOrtSize2;

		if (!drag)
		{
			Vector3 cameraPosition = GetCorrectCameraPosInRect(camTransform.position, activeField);
			SetCameraPos (cameraPosition);
		}

		lastZoomdelta = deltaZoom;
		if (Mathf.Abs(lastZoomdelta) < 0.001f)
		{
			smoothAfterZoom = false;
		}
	}

	#region INTERNAL_CLASS

	/// <summary>
	/// Screen positions in pixels; lastPosition is the snapshot that gestures measure from.
	/// </summary>
	private class Finger
	{
		public int fingerId;
		public Vector2 currentPosition;
		public Vector2 lastPosition;

		public Finger(int fingerId, Vector2 startPosition, bool ignored = true)
		{
			this.fingerId = fingerId;
			this.currentPosition = startPosition;
			this.lastPosition = startPosition;
		}
	}

	#endregion
}
