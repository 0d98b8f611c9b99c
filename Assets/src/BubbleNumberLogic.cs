/*
 * Builds and wires a bubble-shooter level on a LevelFactory card, then serves as the hub that the
 * other bubble components call back into. Init stores the factory and card and runs
 * CreateSceneObjects, which adds the pools, settings, field, sound, bonus and message parts, lays
 * out the scene layers and places the first ball. Most visible objects come from
 * levelFactory.GetObject by name and variant index, are switched to their "default" state and are
 * positioned from BubbleNumberSettings. Score and tutorial state live in the shared
 * StandaloneMainStorage mediator, a level-state event toggles Paused, and SubmitGameOver fails the
 * card once the final fail animation ends.
 */
using System.Collections.Generic;
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class BubbleNumberLogic : BaseCustomLogic
{
	//Logic and Sources
	private LevelFactory levelFactory;
	/// <summary>
	/// Card component on the factory's GameObject; it holds the touch list used by AddTouch and
	/// RemoveTouch and is told when the game is lost.
	/// </summary>
	private CardComponent card;

	//Settings
	public BubbleNumberSettings settings;

	//Components
	public CustomEntityComponent topCover;

	public BubbleFieldController fieldController;
	public BubbleBall          currentBall;
	public DottedLine          line;
	public BubbleSlingRope     slingRope;
	public Transform           slingHandle;
	public BubbleBonusController bonusController;
	public List<BubbleBall> bonusBalls = new List<BubbleBall>();
	/// <summary>
	/// The three bonus counter labels, filled in order by CreateTextFields.
	/// </summary>
	public List<BubbleTextField> textFields = new List<BubbleTextField>();

	/// <summary>
	/// Drives the character's success and fail animations; its Animation end event is what finishes
	/// the game over in BubbleGameOver.
	/// </summary>
	private BubbleWeldanoController weldanoController;

	//Tutorials
	public CustomEntityComponent  tutorial;
	public CustomScoreController  scoreBoard;
	public BubbleTutorialHandler  tutorialHandler;

	//Score
	public          Texture2D  scoreTexture;

	public BubbleBallPool ballPool;
	public BubbleDotsPool dotsPool;

	public Transform cachedTransform;
	public Transform slingObject;

	public StandAloneSoundPlayerComponent soundPlayer;

	private BubbleMessageController messageController;

	/// <summary>
	/// Reads and writes the flag on the shared mediator rather than a local field;
	/// BubbleTutorialHandler sets it to false after the last tutorial step.
	/// </summary>
	public bool IsTutorialOn
	{
		get { return StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn; }
		set { StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = value; }
	}

	/// <summary>
	/// Score is stored in the mediator's output data; OnScoreChanged writes it each time the score
	/// board total changes.
	/// </summary>
	public int Scores
	{
		get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; }
		set { StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = value; }
	}

	/// <summary>
	/// Order matters: the card and Paused are set before the scene is built, and the level-state
	/// subscription added last is removed again in OnDestroy.
	/// </summary>
	public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
	{
		this.levelFactory = levelFactory;

		card = levelFactory.gameObject.GetComponent<CardComponent>();
		cachedTransform = transform;
		Paused = false;
		CreateSceneObjects();

		LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;

	}

	private void OnDestroy()
	{
		// Skips the unsubscribe when no LevelLogic instance exists.
		if (LevelLogic.Instance != null)
			LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
	}

	private void OnScoreChanged(int score)
	{
		Scores = score;
	}

	/// <summary>
	/// Settings are created before the dotted line, the pools' Init and CreateLayers, since all
	/// positions come from them; the first ball is placed only after the pools, field and layers
	/// exist.
	/// </summary>
	private void CreateSceneObjects()
	{
		ballPool = levelFactory.gameObject.AddComponent<BubbleBallPool>();
		dotsPool = levelFactory.gameObject.AddComponent<BubbleDotsPool>();
		settings = new BubbleNumberSettings();
		line = new DottedLine(dotsPool, this);
		ballPool.Init(this);
		dotsPool.Init(this);
		CreateLayers();
		fieldController = levelFactory.gameObject.AddComponent<BubbleFieldController>();
		soundPlayer = levelFactory.gameObject.AddComponent<StandAloneSoundPlayerComponent>();
		bonusController = new BubbleBonusController(this);
		messageController = levelFactory.gameObject.AddComponent<BubbleMessageController>();
		messageController.Init(this);
		fieldController.Init(this);
		CreateBonusPlugs();
		CreateFirstBall();
	}

	private void CreateFirstBall()
	{
		// tutorialHandler exists only when the tutorial was on in CreateLayers; its counter starts
		// at 1, so 4 - 1 gives ball variant 3, the same variant used without a tutorial.
		int index = 4;
		if (tutorialHandler != null)
			index = 4 - tutorialHandler.tutorialCounter;
		else
			index = 3;
		ballPool.GetObject(settings.ballPosition, index, true);
	}

	private void CreateLayers()
	{
		// The start element index picks the variant used for both the character and the
		// background.
		var index = StandaloneMainStorage.Instance.MenuLevelMediator.InputData.StartElementIndex;
		CreateWeldano(index);
		// When the tutorial is off, tutorialHandler stays null, which CreateFirstBall checks
		// before reading its counter.
		if (IsTutorialOn)
			CreateTutorial();
		CreateBgObjects(index);
		CreateTextFields();
		CreateSlingshot();
		CreateBonusBalls();
		CreateScoreBoard();
	}

	private void CreateBgObjects(int index)
	{
		Transform bgPool = new GameObject("BgObjects").transform;
		bgPool.parent = cachedTransform;
		CreateBackground(bgPool, index);
		CreateCovers(bgPool);
	}

	/// <summary>
	/// Only the playing and paused states change Paused; any other state leaves it as it was.
	/// </summary>
	private void OnLevelStateChanged(LevelState state)
	{
		if (state == LevelState.CardPlaying)
			Paused = false;
		if (state == LevelState.CardPaused)
			Paused = true;
	}

	private void CreateWeldano(int index)
	{
		CustomEntityComponent weldanoObject = levelFactory.GetObject("weldano", index);
		weldanoController = weldanoObject.gameObject.AddComponent<BubbleWeldanoController>();
		weldanoObject.SetState("default");
		weldanoObject.transform.localPosition = settings.weldanoPosition;
		weldanoController.Init(weldanoObject, this);
	}

	public CustomEntityComponent CreateMessage()
	{
		return levelFactory.GetObject("message", 0);
	}

	private void CreateTutorial()
	{
		tutorial = levelFactory.GetObject("tutorial", 0);
		tutorial.SetState("default");
		Transform cachedTut = tutorial.transform;
		cachedTut.localPosition = settings.tutorialPosition;
		cachedTut.localScale = settings.tutorialScale;
		tutorialHandler = tutorial.gameObject.AddComponent<BubbleTutorialHandler>();
		tutorialHandler.Init(this);
	}

	/// <summary>
	/// Both handlers are attached before Init; the board adds its TextMesh in Start, raises
	/// ScoreInit there so OnScoreTextInit can style it, and raises ScoreChanged on each AddScore.
	/// </summary>
	private void CreateScoreBoard()
	{
		var gObject = new GameObject("score");
		var cachedBoard = gObject.transform;
		cachedBoard.parent = cachedTransform;
		cachedBoard.localPosition = settings.scorePosition;
		scoreBoard = gObject.gameObject.AddComponent<CustomScoreController>();
		scoreBoard.ScoreChanged += OnScoreChanged;
		scoreBoard.ScoreInit += OnScoreTextInit;
		scoreBoard.Init(this, BubbleNumberSettings.SCORE_CHANGE_TIME);
	}

	private void CreateBackground(Transform bgPool, int index)
	{
		CustomEntityComponent background = levelFactory.GetObject("background", index);
		Transform cached = background.transform;
		cached.parent = bgPool;
		background.SetState("default");
		cached.localPosition = settings.backgroundPosition;
	}

	/// <summary>
	/// Both walls use the same "wall" entity; the left wall is mirrored because leftWallScale has a
	/// negative x.
	/// </summary>
	private void CreateCovers(Transform bgPool)
	{
		topCover = levelFactory.GetObject("topCover", 0);
		CustomEntityComponent bottomCover = levelFactory.GetObject("bottomCover", 0);
		CustomEntityComponent leftWall = levelFactory.GetObject("wall", 0);
		CustomEntityComponent rightWall = levelFactory.GetObject("wall", 0);
		CustomEntityComponent bonusCover = levelFactory.GetObject("bonusCover", 0);

		topCover.SetState("default");
		bottomCover.SetState("default");
		leftWall.SetState("default");
		rightWall.SetState("default");

		Transform topCachedCover = topCover.transform;
		Transform bottomCachedCover = bottomCover.transform;
		Transform leftCachedWall = leftWall.transform;
		Transform rightCachedWall = rightWall.transform;

		topCachedCover.localPosition = settings.topCoverPosition;
		bottomCachedCover.localPosition = settings.bottomCoverPosition;
		topCachedCover.localScale = settings.coversScale;
		bottomCachedCover.localScale = settings.coversScale;
		leftCachedWall.localPosition = settings.leftWallPosition;
		rightCachedWall.localPosition = settings.rightWallPosition;
		leftCachedWall.localScale = settings.leftWallScale;
		rightCachedWall.localScale = settings.rightWallScale;

		bonusCover.SetState("default");
		bonusCover.transform.localPosition = settings.bonusCoverPosition;

		topCachedCover.parent = bgPool;
		bottomCachedCover.parent = bgPool;
		leftCachedWall.parent = bgPool;
		rightCachedWall.parent = bgPool;
	}

	/// <summary>
	/// slingObject is assigned before BubbleSlingRope is constructed, because that constructor
	/// parents the two rubber strips under it; currentBall is still null here, so the ropes start
	/// from settings.ballPosition.
	/// </summary>
	private void CreateSlingshot()
	{
		slingObject = new GameObject("SlingObject").transform;
		CustomEntityComponent slingEntity = levelFactory.GetObject("sling", 0);
		CustomEntityComponent ropeObject = levelFactory.GetObject("rope", 0);
		BubbleBallSling sling = slingEntity.gameObject.AddComponent<BubbleBallSling>();
		Transform cachedSlingObject = slingEntity.transform;
		slingRope = new BubbleSlingRope(this);
		this.slingObject.parent = cachedTransform;
		cachedSlingObject.parent = this.slingObject;
		slingEntity.SetState("default");
		cachedSlingObject.localPosition = settings.slingPosition;
		cachedSlingObject.localScale = settings.slingScale;

		ropeObject.SetState("default");

		sling.Init(this);
		slingHandle = ropeObject.transform;
		// The handle sits slingHandleOffset (26 units) below the ball position; AlignSlingHandle
		// keeps the same offset when the ball moves.
		slingHandle.localPosition = settings.ballPosition + settings.slingHandleOffset;
		slingHandle.localScale = settings.slingScale;
		slingHandle.parent = this.slingObject;
	}

	public Transform CreateSlingRuber()
	{
		var slingRuber = levelFactory.GetObject("ruber", 0);
		slingRuber.SetState("default");
		return slingRuber.transform;
	}

	/// <summary>
	/// Places 20 dots in a row at y -105, the first at x -378 and each 40 further right, so the
	/// last sits at x 382.
	/// </summary>
	private void CreateDottedLine()
	{
		Vector3 currentStart = new Vector3(-378f, -105f, 999f);
		Vector3 shiftPose = new Vector3(40f, 0f, 0f);
		for (int i = 0; i < 20; i++)
		{
			CustomEntityComponent dot = levelFactory.GetObject("dot", 0);
			dot.SetState("default");
			dot.transform.localPosition = currentStart;
			currentStart += shiftPose;
		}
	}

	/// <summary>
	/// Three labels laid out from textFieldPosition in steps of TEXT_OFFSET, at x -200, 0 and 200;
	/// each one is styled by OnBonusTextInit when its Start runs.
	/// </summary>
	private void CreateTextFields()
	{
		Vector3 currentStart = settings.textFieldPosition;
		for (int i = 0; i < 3; i++)
		{
			GameObject gObject = new GameObject("textField");
			var cachedField = gObject.transform;
			cachedField.parent = cachedTransform;
			cachedField.localPosition = currentStart;
			currentStart.x += BubbleNumberSettings.TEXT_OFFSET;
			BubbleTextField textField = gObject.gameObject.AddComponent<BubbleTextField>();
			textField.TextInit += OnBonusTextInit;
			textFields.Add(textField);
		}
	}

	/// <summary>
	/// The index chooses the "balls" variant and is passed unchanged to the ball's Init.
	/// </summary>
	public BubbleBall CreateBall(int index)
	{
		CustomEntityComponent ballObject = levelFactory.GetObject("balls", index);
		BubbleBall ball = ballObject.gameObject.AddComponent<BubbleBall>();
		ballObject.SetState("default");
		ball.Init(index, ballObject, this, false);
		ball.cashedTransform.localScale = settings.ballScale;
		return ball;
	}

	public BubbleDot CreateDot()
	{
		CustomEntityComponent dotObject = levelFactory.GetObject("dot", 0);
		Transform cachedDot = dotObject.transform;
		BubbleDot dot = dotObject.gameObject.AddComponent<BubbleDot>();
		dot.Init(cachedDot);
		dotObject.SetState("default");
		cachedDot.localScale = new Vector3(0.5f, 1f, 1f);
		return dot;
	}

	/// <summary>
	/// The index picks the entity from bonusNames: 0 pepper, 1 bomb, 2 candy.
	/// </summary>
	public BubbleBall CreateBonus(Vector3 position, int index = 0)
	{
		CustomEntityComponent bonusObject = levelFactory.GetObject(settings.bonusNames[index], 0);
		bonusObject.SetState("default");
		BubbleBall bonus = bonusObject.gameObject.AddComponent<BubbleBall>();
		bonus.Init(index, bonusObject, this, false);
		bonus.cashedTransform.localPosition = position;
		bonus.cashedTransform.localScale = settings.ballScale;
		// Maps a color value c to -c - 1, so 0 becomes -1 and 2 becomes -3.
		bonus.color = -bonus.color -1;
		return bonus;
	}

	/// <summary>
	/// Creates one plug per bonus, giving plug i the name and position at index i in the settings
	/// lists along with its index.
	/// </summary>
	public void CreateBonusPlugs()
	{
		for (int i = 0; i < 3; i++)
		{
			CustomEntityComponent plugObject = levelFactory.GetObject(settings.bonusPlugNames[i], 0);
			plugObject.SetState("default");
			plugObject.transform.localPosition = settings.bonusPlugPositions[i];
			BubbleBonusPlug plug = plugObject.gameObject.AddComponent<BubbleBonusPlug>();
			plug.Init(i, this);
		}
	}

	private void CreateBonusBalls()
	{
		int ballIndex = 0;
		for (int i = 0; i < 3; i++)
		{
			CustomEntityComponent ballObject = levelFactory.GetObject(settings.bonusPlugNames[i], 0);
			ballObject.SetState("default");
			// Decremented before Init, so the three bonus balls get -1, -2 and -3, the same values
			// CreateBonus yields for colors 0, 1 and 2.
			ballIndex--;
			BubbleBall ball = ballObject.gameObject.AddComponent<BubbleBall>();
			ball.Init(ballIndex, ballObject, this, true);
			ball.cashedTransform.localPosition = settings.ballPosition;
			ball.cashedTransform.localScale = settings.ballScale;
		}
	}

	/// <summary>
	/// Once SubmitGameOver has set isOver, no further balls are spawned.
	/// </summary>
	public void SetNewBall(int ballIndex)
	{
		if (isOver)
			return;
		ballPool.GetObject(settings.ballPosition, ballIndex, true);
	}

	public void AlignSlingHandle(Vector3 position)
	{
		slingHandle.localPosition = position + settings.slingHandleOffset;
	}

	/// <summary>
	/// skipIdle is passed as the final flag, so when true the success label plays without a return
	/// to "default".
	/// </summary>
	public void SubmitSuccessAction(bool skipIdle = false)
	{
		weldanoController.PlaySuccess(skipIdle);
		soundPlayer.Play("weldano_success");
	}

	/// <summary>
	/// In the tutorial, the step counter picks the message: step 1 uses messageIndexes[0] = 0 and
	/// step 2 uses messageIndexes[1] = 2. Otherwise a match of 4 shows message 0 "Good", 5 shows 1,
	/// 6 shows 2, and 7 or more is clamped to 3 "Super"; matches below 4 show nothing.
	/// </summary>
	public void ShowSuccessMessage(int matchCount)
	{
		if (IsTutorialOn)
		{
			int messageIndex = settings.messageIndexes[tutorialHandler.tutorialCounter - 1];
			messageController.ShowMessage(messageIndex);
		}
		else if (matchCount >= BubbleNumberSettings.MIN_MESSAGE_MATCH)
		{
			int maxIndex = settings.messages.Count - 1;
			int index = Mathf.Clamp(matchCount - BubbleNumberSettings.MIN_MESSAGE_MATCH, 0, maxIndex);
			messageController.ShowMessage(index);
		}
	}

	public void SubmitFailAction()
	{
		weldanoController.PlayFail();
	}

	/// <summary>
	/// Set once by SubmitGameOver; it makes repeated game-over calls do nothing and stops
	/// SetNewBall.
	/// </summary>
	private bool isOver;

	/// <summary>
	/// Plays the final fail animation and waits for its end event before failing the card.
	/// </summary>
	public void SubmitGameOver()
	{
		if (isOver)
			return;
		isOver = true;
		weldanoController.PlayFail(true);
		weldanoController.Animation.OnPlayEnd += BubbleGameOver;
	}

	private void BubbleGameOver(AnimationPlayer animationPlayer)
	{
		// The handler unsubscribes itself, so the card is failed only once.
		weldanoController.Animation.OnPlayEnd -= BubbleGameOver;
		card.OnCardFail();
	}

	public void AddTouch(TouchComponent touch)
	{
		card.touchComponents.Add(touch);
	}

	/// <summary>
	/// Also destroys the touch component after it is removed from the card's list.
	/// </summary>
	public void RemoveTouch(TouchComponent touch)
	{
		card.touchComponents.Remove(touch);
		Destroy(touch);
	}

	public void OnScoreTextInit(TextMesh textField)
	{
		BubbleNumberSettings.ScoreTextSettings textSettings = new BubbleNumberSettings.ScoreTextSettings();
		CustomizeTextField(textField, textSettings);
	}

	public void OnBonusTextInit(TextMesh textField)
	{
		BubbleNumberSettings.BonusTextSettings textSettings = new BubbleNumberSettings.BonusTextSettings();
		CustomizeTextField(textField, textSettings);
	}

	/// <summary>
	/// The font is loaded from Resources on every call; the renderer's material is set to the
	/// font's material so the mesh draws with that font's glyphs.
	/// </summary>
	private void CustomizeTextField(TextMesh textField, StandaloneTextSettings textSettings)
	{
		Font font = Resources.Load("Fonts/DRAguSans-Bold") as Font;
		textField.color = textSettings.fontColor;
		textField.font = font;
		textField.GetComponent<Renderer>().sharedMaterial = font.material;
		textField.characterSize = textSettings.characterSize;
		textField.fontSize = textSettings.fontSize;
		textField.anchor = textSettings.textAnchor;
		textField.alignment = textSettings.textAlignment;
	}
}
