/*
 * Runs a tap-to-jump runner card. Init builds the progress bar, the scrolling background, grass
 * and platform layers, the running character, and an enemy that shows a random question picture,
 * and Start shows the first of three tutorial hints. Each tap dismisses a showing hint, and taps
 * make the character jump during the second and third hints and at any time after the third.
 * Update drops an item on a timer and tests it against two circles around the character. Each
 * catch switches a star and moves the enemy, and a full bar ends the card after gameOverDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RunnerLogic : BaseCustomLogic, ICardSuccessAlgorithm {
	private const int QUESTIONS_COUNT = 4;
	private const int STARS_COUNT = 12;
	private const float MAX_SCORE = 100f;
	private LevelFactory levelFactory;
	private CardComponent card;
	/// <summary>
	/// Offsets from the character's local position to the centers of the body and head collision
	/// circles; CheckCollision and OnDrawGizmos both use these together with the radii.
	/// </summary>
	private Vector3 bodyCollisionOffset = new Vector3(-75f, -40f, 0f);
	private Vector3 headCollisionOffset = new Vector3(-50f, 25f, 0f);
	private float bodyCollisionRadius = 125f;
	private float headCollisionRadius = 150f;
	private CustomHintBuilder hintBuilder;
	private MovementSettings movementSettings;
	private InteractiveObject interactiveObject;
	public static RunnerLogic Instance;
	private bool gameOver;
	public List<CustomEntityComponent> characters = new List<CustomEntityComponent>();
	private List<CustomEntityComponent> tutorial = new List<CustomEntityComponent>();
	private bool tutorialOn = true;
	private bool isCollided;
	private int tutorialCounter;
	private float accumulatedTime;
	private int questionIndex;
	private bool isActionRight = true;
    /// <summary>
    /// Stays true until GameOver replaces it with the success result.
    /// </summary>
    private bool isCardComplete = true;
	public int currentQuestion;
	private RunnerItem runnerItem;
	private RunnerCharacter runnerCharacter;
	public Runner runner;
	public RunnerSettings settings;
	private RunnerEnemy enemyMummy;
	/// <summary>
	/// DropItem schedules another hint only while tutorialCounter is below this.
	/// </summary>
	private static int TUTORIALS_COUNT = 3;
	private Vector3 headCollisionPoint;
	private Vector3 bodyCollisionPoint;
    private Transform itemTransform;
    private Transform characterTransform;
    private CustomEntityComponent item;
    private ProgressBar progressBar;
    private FadeComponent progressBarFadeComp;
    private List<PlatformMovementComponent> platformMoveComp;
	public bool paused;
    private bool scripInited;
	/// <summary>
	/// Holds the voice length of the first two hints, counted down while the hint shows; whatever
	/// remains is added once to the wait before the next drop.
	/// </summary>
	private float extraDelay;
	public LevelFactory LevelFactory {
		get { return levelFactory; }
	}
	public int TutorialCounter {
		get { return tutorialCounter; }
	}
	public bool TutorialOn {
		get { return tutorialOn; }
	}
	public MovementSettings MovementSettings {
		// Falls back to the settings defaults if no movement settings were stored.
		get { return movementSettings != null ? movementSettings : (settings.DefaultMovementSettings()); }
	}
	/// <summary>
	/// Editor view of the collision circles: red for the body, blue for the head, and yellow for
	/// the item's center.
	/// </summary>
	private void OnDrawGizmos() {
		if (characterTransform) {
			Gizmos.color = Color.red;
			Vector3 bodyPoint = characterTransform.localPosition + bodyCollisionOffset;
			Gizmos.DrawSphere(bodyPoint, 10f);
			Gizmos.DrawWireSphere(bodyPoint, bodyCollisionRadius);
			Gizmos.color = Color.blue;
			Vector3 headPoint = characterTransform.localPosition + headCollisionOffset;
			Gizmos.DrawSphere(headPoint, 10f);
			Gizmos.DrawWireSphere(headPoint, headCollisionRadius);
            if (itemTransform) {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(itemTransform.localPosition, 10f);
            }
        }
	}
    // initialization part:
	public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario) {
        // scripInited makes OnLevelStateChanged ignore events until setup finishes. CreateRunner
        // must run before CreateEnemy, because CreateQuestion reads the enemy as characters[1].
        scripInited = false;
		Instance = this;
		this.levelFactory = levelFactory;
		card = levelFactory.gameObject.GetComponent<CardComponent>();
		settings = new RunnerSettings(scenario);
		movementSettings = settings.DefaultMovementSettings();
		hintBuilder = gameObject.AddComponent<CustomHintBuilder>();
		hintBuilder.Init(levelFactory, settings.scenarioSettings.tutorial);
		platformMoveComp = new List<PlatformMovementComponent>();
        CreateProgressBar();
		CreateBackground();
		CreateGrass();
		CreatePlatforms();
		CreateRunner();
		CreateEnemy();
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
        scripInited = true;
	}
    private void OnLevelStateChanged(LevelState state) {
        // A reload clears the flag, so all later state events are ignored until Init runs again.
        if (state == LevelState.CardReload) {
            scripInited = false;
        }
        if (scripInited) {
            if (state == LevelState.CardPlaying) {
                paused = false;
                // While a hint is showing, platforms and characters stay frozen and the item's
                // movement stays paused.
                if (!tutorialOn) {
                    MovePlatforms();
                    MoveCharacters();
                }
                else if (runnerItem != null && runnerItem.Movement != null) {
                    runnerItem.Movement.SetPauseObject(true);
                }
            }

            if (state == LevelState.CardPaused) {
                paused = true;
                StopPlatforms();
            }
        }
    }
    private void OnDestroy() {
        LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }
	private void CreateProgressBar() {
		ProgressBarBuilder progressBarBuilder = new ProgressBarBuilder(card, STARS_COUNT);
		progressBar = progressBarBuilder.BuildProgressBar();
	}
	private void HideProgressBar() {
		progressBarFadeComp = progressBar.gameObject.AddComponent<FadeComponent>();
		// The FadeComponent stored here is reused by HideTutorial when the first hint is
		// dismissed.
		progressBarFadeComp.Fade(0f, 0f);
	}
    // start part:
	private void Start () {
		// Taps drive both hint dismissal and jumping, and platforms are stopped so nothing scrolls
		// during the first hint.
		NotificationCenter.Instance.AddObserver(this, OnTap, 
		                                        NotificationName.ON_TAP);
		CameraWorkspace cameraWorkspace = Camera.main.GetComponent<CameraWorkspace>();
		if (cameraWorkspace != null) {
			cameraWorkspace.WorkspaceSize = new Vector2(1024f, 640f);
		}
		StopPlatforms();
		CreateTutorial();
		ShowTutorial();
		HideProgressBar();
	}
	private void CreateTutorial() {
		// tutorialCounter is 0 here. The list holds the hint at index 0 and the hand button at
		// index 1, and ShowTutorial later swaps index 0 for newer hints.
		string hintText = "tutorialText_" + tutorialCounter;
		CustomEntityComponent tutorialHint = hintBuilder.BuildHint("hint", 0, hintText, "default_0");
		CustomEntityComponent hint = levelFactory.GetObject("hint", 0);
		CustomEntityComponent handButton = levelFactory.GetObject("button_hand", 0);
		handButton.transform.localPosition = settings.handPosition;
		handButton.SetState("default");
		handButton.gameObject.SetActive(false);
		tutorialHint.gameObject.SetActive(false);
		tutorial.Add(tutorialHint);
		tutorial.Add(handButton);
		CreateButton();
	}
	private void HideTutorial() {
		for (int i = 0; i < tutorial.Count; i++) {
			tutorial[i].gameObject.SetActive(false);
		}
		// Clearing tutorialOn lets Update start timing item drops again.
		tutorialOn = false;
		MoveCharacters();
		MovePlatforms();
		card.StopCustomQuestionSound();
		// Only the first dismissal, when the counter has already become 1, fades the bar with the
		// stored component and places the enemy for the current star count.
		if (tutorialCounter == 1) {
            progressBarFadeComp.Fade(0.5f, 0f);
			enemyMummy.UpdatePosition(progressBar.SuccessStarsCount, STARS_COUNT);
		}
		// From the second hint on, the item that ShowTutorial paused resumes moving.
		if (runnerItem && tutorialCounter > 1) {
			runnerItem.Movement.SetPauseObject(false);
            runnerItem.Movement.Move();
		}
	}
	private void ShowTutorial() {
		string buttonText = string.Empty;
		string tutorialName = "tutorialText_" + tutorialCounter;
		string tutorialVoiceName = levelFactory.GetObjectSoundId("hint", tutorialCounter);
		tutorialOn = true;
		// The counter is read before the increment at the end, so the first call reuses the hint
		// from CreateTutorial and later calls build hint 1 or 2.
		if (tutorialCounter > 0) {
			CustomEntityComponent tutorialHint = hintBuilder.BuildHint("hint", tutorialCounter, tutorialName, "default_0");
			CustomEntityComponent hint = levelFactory.GetObject("hint", 0);
			tutorial[0] = tutorialHint;
		}
		card.PlayCustomQuestionSound(tutorialVoiceName);
		// The third hint leaves extraDelay at zero, the value Update set at the previous drop.
		if ((tutorialCounter < 2)) {
		    extraDelay = levelFactory.GetSoundDuration(tutorialVoiceName);
		}
		for (int i = 0; i < tutorial.Count; i++) {
			tutorial[i].gameObject.SetActive(true);
		}
		tutorial[0].GetComponent<SwfWrapper>().SetText(buttonText);
		// Characters and the item are frozen only for hints shown mid-run; the first hint appears
		// before anything moves.
		if (tutorialCounter > 0) {
			StopCharacters();
		}
		StopPlatforms();
		if (runnerItem && tutorialCounter > 0) {
			runnerItem.Movement.SetPauseObject(true);
		}
		// After three hints the counter reads 3, which enables jumping outside hints in OnTap.
		tutorialCounter++;
	}
	private void CreateButton() {
		CustomEntityComponent button = levelFactory.GetObject("button", 0);
		button.SetState("default");
		button.transform.position = settings.buttonPosition;
	}
	private void CreateBackground() {
		CustomEntityComponent background = levelFactory.GetObject("layers", 0);
		background.SetState("default");
		background.transform.position = settings.backgroundPosition;
		background.gameObject.AddComponent<TapComponent>();
		card.touchComponents.Add(background.gameObject.AddComponent<TouchComponent>());
	}
	private void CreatePlatforms() {
		// Row i uses parallaxLayers object 3*i and sits 395 units above the previous row; for
		// example, row 2 starts at platformStartY + 790.
		float platformsSpeed = settings.platformsSpeed;
		for (int i = 0; i < settings.platformsCount; i++) {
			PlatformMovementComponent movementComponent = gameObject.AddComponent<PlatformMovementComponent>();
			List<GameObject> blocks = new List<GameObject>();
			float position = settings.platformsStartX;
			for (int j = 0; j < settings.platformBlocksCount; j++) {
				CustomEntityComponent platform = levelFactory.GetObject("parallaxLayers", 3 * i);
				// Random.value lies in [0,1], so the product truncates to 0–10 before the modulo;
				// for example, 0.73 gives 7, which with 4 segment kinds selects segments_3.
				int k = (int) (UnityEngine.Random.value * 10f) % settings.blocksSegmentsCount;
				platform.SetState("segments_" + k);
				blocks.Add(platform.gameObject);
				position += settings.platformBlockShift;
			}
			Vector3 PlatformPos = new Vector3(settings.platformsStartX, settings.platformStartY + 395f * i, settings.platformStartZ);
			movementComponent.InitPlatformMovement(blocks, MovementSettings, PlatformPos, settings.blocksSegmentsCount);
			movementComponent.SetSpeed(platformsSpeed);
			platformMoveComp.Add(movementComponent);
		}
	}
	private void CreateGrass() {
		float grassSpeed = settings.grassSpeed;
		PlatformMovementComponent movementComponent = gameObject.AddComponent<PlatformMovementComponent>();
		List<GameObject> blocks = new List<GameObject>();
		float position = settings.platformsStartX;
		for (int j = 0; j < settings.grassBlocksCount; j++) {
			// Grass is a single row of parallaxLayers object 1 driven by its own movement
			// component.
			CustomEntityComponent platform = levelFactory.GetObject("parallaxLayers", 1);
			int k = (int) (UnityEngine.Random.value * 10f) % settings.grassSegmentsCount;
			platform.SetState("segments_" + k);
			position += 580f;
			blocks.Add(platform.gameObject);
		}
		Vector3 PlatformPos = new Vector3(settings.grassStartPos.x, settings.grassStartPos.y, settings.grassStartPos.z);
		movementComponent.InitPlatformMovement(blocks, MovementSettings, PlatformPos, settings.grassSegmentsCount);
		movementComponent.SetSpeed(grassSpeed);
		platformMoveComp.Add(movementComponent);
	}
	// game cycle part:
	private void OnTap(Notification n) {
		if (!gameOver) {
			// The jump test runs before HideTutorial clears tutorialOn, so the tap that dismisses
			// hint two or three also jumps. The first hint's tap only dismisses it, and taps
			// between hints do nothing.
			if ((tutorialOn && tutorialCounter > 1) || (tutorialCounter > 2)) {
				PerformJump();
			}
			if (tutorialOn) {
				HideTutorial();
			}
		}
	}
	private void PerformJump() {
		runnerCharacter.Jump();
	}
	private void MovePlatforms() {
		for (int i = 0; i < platformMoveComp.Count; i++) {
			platformMoveComp[i].StartMovement();
		}
	}
	private void StopPlatforms() {
		for (int i = 0; i < platformMoveComp.Count; i++) {
			platformMoveComp[i].StopMovement();
		}
	}
	private void StopCharacters() {
		for (int i = 0; i < characters.Count; i++) {
			characters[i].SetState("tutorial");
		}
	}
	private void MoveCharacters() {
		for (int i = 0; i < characters.Count; i++) {
			characters[i].GetComponent<Runner>().Run();
		}
	}
	private void CreateRunner() {
		CustomEntityComponent runner = levelFactory.GetObject("character", 0);
		runner.SetState("start_stand");
		runner.transform.position = settings.characterPosition;
		characters.Add(runner);
		runnerCharacter = runner.gameObject.AddComponent<RunnerCharacter>();
        characterTransform = runnerCharacter.transform;
		headCollisionPoint = characterTransform.localPosition + headCollisionOffset;
	}
	private void CreateEnemy() {
		CustomEntityComponent enemy = levelFactory.GetObject("enemy", 0);
		enemy.SetState("start_stand");
		enemy.transform.position = settings.enemyPosition;
		characters.Add(enemy);
		enemyMummy = enemy.gameObject.AddComponent<RunnerEnemy>();
		enemyMummy.Init(settings);
		CreateEnemyItem();
		CreateQuestion();
	}
	private void CreateQuestion() {
		// The int of value*10 ranges over 0–10, and the modulo maps it to a question 0–3.
		questionIndex = (int)(UnityEngine.Random.value * 10f) % QUESTIONS_COUNT;
		currentQuestion = questionIndex;
		ObjectWithStates objectSettings = levelFactory.GetObjectSettings("media_objects", questionIndex);
		string textureName = objectSettings.states[0].animation.id;
		TextureFile texture = Holder.ResourceLoader.GetTexture2D(textureName);
        // characters[1] is the enemy, and it shows the question's first-state texture as its front
        // texture.
        CustomEntityComponent cloud = characters[1];
        var wrapper = cloud.gameObject.GetComponent<SwfWrapper>();
        var animation = wrapper.swfAnimation;
        animation.CustomTextureFront = texture.texture2D;
    }
	private void Update() {
		if (tutorialOn || gameOver || paused) {
		    // While a hint shows, only extraDelay counts down, and drops and collision checks
		    // wait.
		    if (extraDelay > 0f && tutorialOn && !paused && !gameOver) {
		        extraDelay -= Time.deltaTime;
		    }
			return;
		}
		accumulatedTime += Time.deltaTime;
		// For example, itemAppearDelay 3 with 1.5 s of voice left gives a 4.5 s wait; after that,
		// later drops wait itemAppearDelay alone.
		if (accumulatedTime >= settings.itemAppearDelay + extraDelay) {
			accumulatedTime = 0f;
		    extraDelay = 0f;
			DropItem();
		}
		CheckCollision();
	}
	private void DropItem() {
		// Clearing isCollided lets this drop score once.
		isCollided = false;
		runnerItem.Drop();
		if (tutorialCounter < TUTORIALS_COUNT) {
			StartCoroutine(PrepareForTutorial());
		}
	}
	private void CheckCollision() {
        if (!runnerItem || isCollided || gameOver) {
            return;
        }
        // Vector2.Distance ignores z. The item hits if its center lies inside either circle.
        float distanceToBody = Vector2.Distance(characterTransform.localPosition + bodyCollisionOffset, itemTransform.localPosition);
        float distanceToHead = Vector2.Distance(characterTransform.localPosition + headCollisionOffset, itemTransform.localPosition);
        if (distanceToBody < bodyCollisionRadius || distanceToHead < headCollisionRadius) {
            // This stops the same drop from scoring again on later frames.
            isCollided = true;
            progressBar.SwitchStar(runnerItem.IsRight);
            enemyMummy.UpdatePosition(progressBar.SuccessStarsCount, STARS_COUNT);
            CheckGameComplete();
            if (gameOver) {
                bool success = IsCardSuccess();
                StopPlatforms();
                StopCharacters();
                runnerCharacter.OnGameOver(success);
                enemyMummy.OnGameOver(success);
            } else {
                runnerCharacter.OnItemCollision(runnerItem.IsRight);
            }
            runnerItem.Splash();
        }
    }
    // UTILITY METHODS:
	private void CreateEnemyItem() {
		item = levelFactory.GetObject("item", 0);
		runnerItem = item.gameObject.AddComponent<RunnerItem>();
		itemTransform = runnerItem.transform;
	}
	private IEnumerator PrepareForTutorial() {
		// Waits tutorialDelay seconds of unpaused time after a drop before showing the next hint.
		float accumulatedTime = 0f;
		float delay = settings.tutorialDelay;
		while (accumulatedTime < delay) {
		    if (!paused) {
		        accumulatedTime += Time.deltaTime;
		    }
			yield return null;
		}
		ShowTutorial();
		yield return null;
	}
	private void CheckGameComplete() {
		// The card ends when the bar's current star index reaches STARS_COUNT, and gameOver is set
		// at once so CheckCollision can react in the same frame.
		if (progressBar.CurrentStarIndex == STARS_COUNT) {
			gameOver = true;
			StartCoroutine(GameOver());
		}
	}
	private IEnumerator GameOver() {
		float accumulatedTime = 0f;
		float delay = settings.gameOverDelay;
		// The score and card time are read before the delay starts.
		float cardScore = GetCardScore();
		ScoreBoard scoreBoard = card.GetComponent<ScoreBoard>();
		float cardTime = scoreBoard.CardTime;
		while (accumulatedTime < delay) {
		    if (!paused) {
		        accumulatedTime += Time.deltaTime;
		    }
			yield return null;
		}
		SetCardComplete(IsCardSuccess());
		GetComponent<CardComponent>().OnCardEnd();
		LevelLogic.Instance.SetCurrentCardResult(cardScore, cardTime);
	}
	public bool IsGameOver() {
		return gameOver;
	}
	public float GetCardScore() {
		// For example, 6 of 12 success stars gives 50, which IsCardSuccess accepts, while 5 gives
		// about 41.7 and fails.
		return progressBar.SuccessStarsCount / (float)STARS_COUNT * MAX_SCORE;
	}

	public bool IsCardSuccess() {
		return (GetCardScore() >= MAX_SCORE / 2);
	}

	public void SubmitAction(Notification notification) { }

	public bool IsActionRight() {
		return isActionRight;
	}
    public bool IsCardComplete() {
        return isCardComplete;
    }
	public void SetActionRight(bool isRight) {
		isActionRight = isRight;
	}
    public void SetCardComplete(bool isComplete) {
        isCardComplete = isComplete;
    }
}
