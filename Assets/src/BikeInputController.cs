/*
 * Turns player input into bike turns, speed toggles and extra distance each frame while the level
 * exists and is not paused. Windows and macOS platforms use mouse clicks and keys. All other
 * platforms use swipes, with one turn per touch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BikeInputController : MonoBehaviour
{
	private Touch initialTouch;
	private float distance;
	private bool hasSwiped;
	private bool isEditor;
	/// <summary>
	/// Both values are cached in Start from the screen size at that moment: a click left of
	/// halfOfScreen turns left, and clicks above mouseMaxVerticalClick are ignored.
	/// </summary>
	private int halfOfScreen;
	private int mouseMaxVerticalClick;

	public void Start()
	{
		IndicatePlatform();
		halfOfScreen = Screen.width / 2;
		mouseMaxVerticalClick = Screen.height * 2 / 3;
	}

	public void Update()
	{
		if (LevelLogic.Instance == null || LevelLogic.Instance.isPausedNow)
		{
			return;
		}

		if (isEditor)
		{
			EditorControl();
		}
		else
		{
			SwipeControlOnMobile();
		}
	}

	private void IndicatePlatform()
	{
		// Any Windows or macOS editor, player or web player sets isEditor, which selects mouse and
		// keyboard control.
		if (Application.platform == RuntimePlatform.WindowsEditor ||
		    Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.WindowsWebPlayer ||
		    Application.platform == RuntimePlatform.OSXEditor ||
		    Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			isEditor = true;
		}
	}

	private void EditorControl()
	{
		// A click in the same frame takes precedence over arrow keys, and a held arrow key calls a
		// turn attempt every frame.
		if (Input.GetMouseButtonDown(0))
		{
			OperateMouseClick();
		}
		else if (Input.GetKey("right"))
		{
			BikePlayerMovement.Instance.TryTurnRight();
		}
		else if (Input.GetKey("left"))
		{
			BikePlayerMovement.Instance.TryTurnLeft();
		}

		if (Input.GetKeyDown("up"))
		{
			BikeRoadMovement.Instance.ToggleRoadSpeed();
		}

		if (Input.GetKeyDown("space"))
		{
			BikeFuelManager.Instance.AddKm(50);
		}
	}

	private void OperateMouseClick()
	{
		// Mouse y counts from the bottom, so this ignores the top third of the screen: on a
		// 1080-pixel screen, clicks above 720.
		if (Input.mousePosition.y > mouseMaxVerticalClick || LevelLogic.Instance.isPausedNow)
		{
			return;
		}

		if (Input.mousePosition.x < halfOfScreen)
		{
			BikePlayerMovement.Instance.TryTurnLeft();
		}
		else if (Input.mousePosition.x >= halfOfScreen)
		{
			BikePlayerMovement.Instance.TryTurnRight();
		}
	}

	private void SwipeControlOnMobile()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				initialTouch = touch;
			}
			else if (touch.phase == TouchPhase.Moved && !hasSwiped)
			{
				// Initial minus current, so a positive deltaX means the finger moved left.
				float deltaX = initialTouch.position.x - touch.position.x;
				float deltaY = initialTouch.position.y - touch.position.y;
				distance = Mathf.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
				// Swipes of 30 pixels or less are ignored; a swipe from x 500 to 460 covers 40 and
				// gives a left turn.
				if (distance > 30.0f)
				{
					if (deltaX > 0)
					{
						BikePlayerMovement.Instance.TryTurnLeft();
					}
					else if (deltaX <= 0)
					{
						BikePlayerMovement.Instance.TryTurnRight();
					}

					// Only one turn per touch; the flag clears when the touch ends or is
					// cancelled.
					hasSwiped = true;
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				initialTouch = new Touch();
				hasSwiped = false;
			}
		}
	}
}
