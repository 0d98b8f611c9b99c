/*
 * Builds and runs the in-level heads-up display: a fuel bar, a km counter, the text for the
 * current odd/even rule, a pause button and a sliding notification banner. BuildGui must run
 * first. It creates the images from the level's object settings, then the texts, and passes the
 * fuel filler and km text to a newly added BikeFuelManager. It also caches the banner's resting
 * position. ShowNotificationText slides the banner to the centre, holds it there and slides it
 * back, and ResetNotificationText cancels this at any point. Pause requests from the pause button
 * and from the shared action handler both end in LevelLogic.SetPause.
 */
using System.Collections;
using System.Collections.Generic;
using Braredex.Localization;
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BikeGUI : MonoBehaviour
{
	public LevelFactory levelFactory;

	/// <summary>
	/// Set in Awake, so the last BikeGUI to wake is the one BikeLogic and other callers reach.
	/// </summary>
	public static BikeGUI Instance { get; set; }

	public Image fuelBarFiller;
	public Text conditionText;
	public Text notificationText;
	public Text kmTextUI;
	public GameObject bikeGuiContainer;
	/// <summary>
	/// World position of the banner just after it is created, restored on every reset so a
	/// cancelled slide never leaves it mid-screen.
	/// </summary>
	private Vector3 cachedNotificationTextVector3;
	/// <summary>
	/// Every image and text object created here, kept so their scale can be reset together after
	/// parenting.
	/// </summary>
	private List<GameObject> guiElements = new List<GameObject>();
	/// <summary>
	/// The running slide, if any; null when no banner is moving.
	/// </summary>
	private Coroutine notificationCoroutine;

	public void Awake()
	{
		Instance = this;
		// Removed again in OnDestroy so the shared handler keeps no reference to a destroyed GUI.
		StandaloneMainStorage.Instance.MenuLevelMediator.ActionHandler.Paused += OnPauseNeeded;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Runs on focus gain and loss alike, so a banner in flight is hidden rather than left part
		// way through its slide.
		ResetNotificationText();
	}

	public void OnDestroy()
	{
		StandaloneMainStorage.Instance.MenuLevelMediator.ActionHandler.Paused -= OnPauseNeeded;
	}

	/// <summary>
	/// Refreshes the rule text for a new run; expects BuildGui to have run, since
	/// ResetNotificationText uses the banner.
	/// </summary>
	public void Reset()
	{
		if (conditionText != null)
		{
			conditionText.text = Localization.GetString(BikeLogic.Instance.CurrentGameCondition.ToString());
		}

		ResetNotificationText();
	}

	public void BuildGui(LevelFactory levelFactory)
	{
		this.levelFactory = levelFactory;
		// Images are built first because the fuel filler image they return is needed when the fuel
		// manager is set up in BuildGuiTexts.
		BikeGUIElement fuelbarFiller = CreateGuiImages();

		BuildGuiTexts(fuelbarFiller);
		// SetParent keeps world scale, so children of a scaled canvas get a local scale other than
		// one; this sets them all back to one.
		BikeGUIBuilder.ResetObjectsScale(guiElements);
	}

	private void CreateNitroButton()
	{
	}

	private void CreateWinGameButton()
	{
	}

	private void OnWinGameButton(GameObject responder, System.EventArgs args)
	{
		BikeFuelManager.Instance.AddKm(50);
	}

	private void OnNitroButton(GameObject responder, System.EventArgs args)
	{
		BikeRoadMovement.Instance.ToggleRoadSpeed();
	}

	private void BuildGuiTexts(BikeGUIElement fuelbarFiller)
	{
		Font testFont = Resources.Load<Font>("Fonts/DRAguSans-Bold");
		kmTextUI = BikeGUIBuilder.CreateTextObject("kmText", new Vector2(.5f, 1), new Vector2(.5f, 1),
			new Vector2(110, 42), new Vector3(307.5f, -62, 0), testFont, 40, TextAnchor.MiddleLeft, Color.black, guiElements, transform);

		conditionText = BikeGUIBuilder.CreateTextObject("conditionText", new Vector2(.5f, 1), new Vector2(.5f, 1),
			new Vector2(180, 42), new Vector3(0f, -120, 0), testFont, 40, TextAnchor.MiddleCenter, Color.black, guiElements, transform);
		conditionText.text = Localization.GetString(BikeLogic.Instance.CurrentGameCondition.ToString());

		// The banner is created 1200 units left of the centre anchor, and MoveGuiElement slides it
		// in from there.
		notificationText = BikeGUIBuilder.CreateTextObject("levelComplete", new Vector2(.5f, .5f), new Vector2(.5f, .5f),
			new Vector2(650, 120), new Vector3(-1200, 0, 0), testFont, 64, TextAnchor.MiddleCenter, new Color(0.5294118f, 1f, 0.24705882f, 1), guiElements,
			transform);

		BikeFuelManager bikeFuelManager = gameObject.AddComponent<BikeFuelManager>();
		bikeFuelManager.Init(fuelbarFiller.image, kmTextUI);
		// Must follow the banner's creation; this world position is the return point for every
		// slide and reset.
		cachedNotificationTextVector3 = notificationText.transform.position;
	}

	private BikeGUIElement CreateGuiImages()
	{
		// Creation order sets sibling order, and UI draws later siblings on top, so the background
		// is drawn over the filler and the pause front over its back.
		BikeGUIElement fuelBarBottom = CreateImage("fuel_bar_botton");
		BikeGUIElement fuelBarFiller = CreateImage("fuel_bar_filler");
		BikeGUIElement fuelBarBg = CreateImage("fuel_bar_bg");
		BikeGUIElement fuelBarKm = CreateImage("fuel_bar_km");
		BikeGUIElement pauseButtonBackground = CreateImage("pause_button_back");
		BikeGUIElement pauseButton = CreateImage("pause_button_front");

		BikeGUIBuilder.ApplyCustomGuiSettings(fuelBarBg, fuelBarFiller, fuelBarBottom, fuelBarKm, pauseButtonBackground, pauseButton);
		this.fuelBarFiller = fuelBarFiller.image;

		// ApplyCustomGuiSettings has already added a Button here; the AnimatedRoundButton routes
		// the click to OnPauseButton.
		AnimatedRoundButton fuelFunctor = pauseButton.rectTransform.gameObject.AddComponent<AnimatedRoundButton>();
		fuelFunctor.SetOnClick(OnPauseButton);
		return fuelBarFiller;
	}

	private BikeGUIElement CreateImage(string name)
	{
		return BikeGUIBuilder.CreateImageObjectByName(name, guiElements, transform, levelFactory);
	}

	private void OnPauseButton(GameObject responder, System.EventArgs args)
	{
		// Hides the banner first so it is not left frozen mid-slide while paused.
		ResetNotificationText();
		OnPauseNeeded();
	}

	private void OnPauseNeeded()
	{
		LevelLogic.Instance.SetPause(true, false);
	}

	public void ShowNotificationText(string text)
	{
		// Banners are dropped while the bike logic is paused and while this object is inactive,
		// because Unity cannot start a coroutine on an inactive object.
		if (BikeLogic.Instance.IsPaused || !gameObject.activeSelf)
		{
			return;
		}

		// Cancels any earlier slide and puts the banner back at its start, so every banner begins
		// from the same place.
		ResetNotificationText();
		notificationText.text = text;
		notificationText.gameObject.SetActive(true);
		// Slides to the world origin at 900 units per second, holds for 3.5 seconds, then slides
		// back and hides.
		notificationCoroutine = StartCoroutine(MoveGuiElement(notificationText.transform, Vector3.zero, 900f, true, 3.5f));
	}

	IEnumerator MoveGuiElement(Transform objectToMoveTransform, Vector3 to, float speed, bool returnToStart = false, float seconds = 0)

	{
		Vector3 startPositon = objectToMoveTransform.position;
		// Step is the fraction of the path covered per fixed tick: for a 1200-unit distance and a
		// 0.02 s fixed step, 900 / 1200 × 0.02 = 0.015, so about 67 ticks.
		float step = (speed / (startPositon - to).magnitude) * Time.fixedDeltaTime;
		float t = 0;

		// Lerp clamps t above 1, so the last overshooting step still lands on the target, which is
		// then set exactly.
		while (t <= 1.0f)
		{
			t += step;
			objectToMoveTransform.position = Vector3.Lerp(startPositon, to, t);
			yield return new WaitForFixedUpdate();
		}

		objectToMoveTransform.position = to;
		yield return new WaitForSeconds(seconds);

		if (returnToStart)
		{
			t = 0;

			while (t <= 1.0f)
			{
				t += step;
				objectToMoveTransform.position = Vector3.Lerp(to, startPositon, t);
				yield return new WaitForFixedUpdate();
			}

			objectToMoveTransform.position = startPositon;
			// Hides the banner and clears the handle once the round trip is done.
			ResetNotificationText();
		}
	}

	public void ResetNotificationText()
	{
		if (notificationCoroutine != null)
		{
			StopCoroutine(notificationCoroutine);
			notificationCoroutine = null;
		}

		// The position is restored even when no slide ran, so the banner always starts from the
		// cached spot.
		notificationText.transform.position = cachedNotificationTextVector3;
		notificationText.gameObject.SetActive(false);
	}
}
