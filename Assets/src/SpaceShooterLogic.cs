/*
 * Builds and runs the space shooter card. Init creates the objects that depend on the chosen
 * character (weldano, background, warp), then the controllers, the other scene objects and, when
 * the tutorial is on, the tutorial. The game itself starts on the first CardPlaying state. Paused
 * stays true until then and follows the level's pause from that point on. Other parts of the game
 * call GetAsteroid and GetButton to obtain pieces and call SubmitScore and SubmitGameOver to
 * report results. Scores and the tutorial flag are stored in the shared menu mediator, not in this
 * object.
 */
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class SpaceShooterLogic : BaseCustomLogic
{
    public LevelFactory levelFactory;
    public CardComponent card;
    public SpaceShooterSettings settings;
    public SpaceRocketController rocketController;
    public SpaceLevelsController levelController;
    public SpaceAsteroidsController asteroidsController;
    public SpaceButtonsController buttonsController;
    public SpaceWarpController warpController;
    public SpaceWeldanoController weldanoController;
    public CustomScoreController scoreController;
    public SpaceScoreCounter scoreCounter;

    private CustomEntityComponent background;
    public SpaceAsteroidsLine line;
    public StandAloneSoundPlayerComponent soundPlayer;
    private ScoreBoard cardScoreBoard;
    public Transform cachedTransform;

    /// <summary>
    /// Makes sure the first level is created only once, on the first CardPlaying.
    /// </summary>
    private bool isFirstLoad = true;

    /// <summary>
    /// Reads and writes the flag in StandaloneMainStorage's mediator, so a change made here is seen
    /// everywhere the flag is used.
    /// </summary>
    public bool IsTutorialOn {
        get { return StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn; }
        set { StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = value; }
    }

    public int Scores {
        get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; }
        set { StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = value; }
    }

    /// <summary>
    /// Looks up the ScoreBoard on first use and keeps it afterwards. The lookup is repeated for as
    /// long as the result is null.
    /// </summary>
    private ScoreBoard CardScoreBoard {
        get { return cardScoreBoard ?? (cardScoreBoard = GetComponent<ScoreBoard>()); }
    }


    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        this.levelFactory = levelFactory;
        card = levelFactory.gameObject.GetComponent<CardComponent>();
        cachedTransform = transform;
        settings = new SpaceShooterSettings();
        // Keeps the game paused while objects are built; OnLevelStateChanged clears this on
        // CardPlaying.
        Paused = true;
        // Must run before CreateLevelController, because CreateWarp assigns warpController, and
        // CreateLevelController calls Init on it.
        CustomizeCharacterSettings();
        // Creates rocketController, which CreateMiniRocket and CreateMainRocket in
        // CreateSceneObjects then fill.
        CreateLevelController();
        CreateSceneObjects();
        CreateTutorial();

        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
        // When the card ends, OnCardClosed stops every sound.
        NotificationCenter.Instance.AddObserver(this, OnCardClosed, NotificationName.ON_CARD_ENDED);
    }

    private void OnDestroy()
    {
        // Unsubscribes only when LevelLogic.Instance is not null.
        if (LevelLogic.Instance != null)
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

    private void OnCardClosed(Notification n)
    {
        soundPlayer.StopAllSounds();
    }

    private void OnScoreChanged(int score)
    {
        Scores = score;
    }

    private void CreateLevelController()
    {
        // All controllers go on the level factory's object. The warp controller is not added here
        // because CreateWarp has already added it.
        buttonsController = levelFactory.gameObject.AddComponent<SpaceButtonsController>();
        asteroidsController = levelFactory.gameObject.AddComponent<SpaceAsteroidsController>();
        levelController = levelFactory.gameObject.AddComponent<SpaceLevelsController>();
        rocketController = levelFactory.gameObject.AddComponent<SpaceRocketController>();
        soundPlayer = levelFactory.gameObject.AddComponent<StandAloneSoundPlayerComponent>();

        buttonsController.Init(this);
        warpController.Init(this);
        asteroidsController.Init(this);
        levelController.Init(this);
    }

    private void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.CardPlaying)
        {
            Paused = false;

            // A later CardPlaying, such as one after a pause, only clears Paused.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                StartGame();
            }
        }

        if (state == LevelState.CardPaused)
        {
            Paused = true;
        }
    }

    private void StartGame()
    {
        levelController.CreateFirstLevel();
    }

    private void CreateSceneObjects()
    {
        CreatePlanets();
        CreateCover();
        CreateScoreBoard();
        CreateMiniRocket();
        CreateMainRocket();
    }

    private void CreateTutorial()
    {
        if (IsTutorialOn)
        {
            SpaceShooterTutorial tutorial = levelFactory.gameObject.AddComponent<SpaceShooterTutorial>();
            CustomEntityComponent tutorialHand = levelFactory.GetObject("tutorial");
            tutorialHand.SetState("default", WrapMode.Loop);
            tutorial.Init(this, tutorialHand.transform);
        }
    }

    private void CustomizeCharacterSettings()
    {
        int selectedCharacterIndex = StandaloneMainStorage.Instance.MenuLevelMediator.InputData.StartElementIndex;
        CreateWeldano(selectedCharacterIndex);
        CreateBackground(selectedCharacterIndex);
        CreateWarp(selectedCharacterIndex);
    }

    public SpaceShooterAsteroid GetAsteroid(int colorIndex)
    {
        CustomEntityComponent go = levelFactory.GetObject("meteor", colorIndex);
        SpaceShooterAsteroid asteroid = go.gameObject.AddComponent<SpaceShooterAsteroid>();
        // Every asteroid uses the first shape and its "_fly" animation. The colour index selects
        // the factory variant.
        var shape = settings.shapes[0];
        go.SetState(shape + "_fly", WrapMode.Loop);
        // The first Init sets the colour; the second sets the movement settings. The object is
        // returned inactive for the caller to activate.
        asteroid.Init(this, colorIndex);
        asteroid.Init(settings.AsteroidMovementSettings(), this);
        go.gameObject.SetActive(false);
        return asteroid;
    }

    public void CreateBackground(int index)
    {
        // Destroys the previous background, so calling this again with another index replaces it
        // instead of stacking a second one.
        if (background != null)
        {
            Destroy(background.gameObject);
        }
        background = levelFactory.GetObject("background", index);
        background.transform.localPosition = settings.backgroundPosition;
        background.SetState("default", WrapMode.Loop);
    }

    private void CreateMiniRocket()
    {
        CustomEntityComponent go = levelFactory.GetObject("miniRocket");
        // This local is the mini rocket's transform and hides the transform of this component.
        Transform transform = go.transform;
        SpaceMiniRocket miniRocket = go.gameObject.AddComponent<SpaceMiniRocket>();
        transform.localPosition = settings.meteorPosition;
        miniRocket.Init(transform, rocketController);

        miniRocket.Init(settings.RocketMovementSettings(), this);
        go.SetState("default", WrapMode.Loop);
        // The rocket controller gets the mini rocket only after the rocket's own Init calls have
        // run.
        rocketController.Init(miniRocket, this);
        go.gameObject.SetActive(false);
    }

    private void CreateMainRocket()
    {
        CustomEntityComponent go = levelFactory.GetObject("mainRocket");
        SpaceMainRocket rocket = go.gameObject.AddComponent<SpaceMainRocket>();
        go.transform.localPosition = settings.mainRocketPosition;
        go.SetState("fly", WrapMode.Loop);
        rocketController.AddMainRocket(rocket);
        go.gameObject.SetActive(false);
        rocket.Init(this);
    }

    private void CreateWarp(int index)
    {
        warpController = levelFactory.gameObject.AddComponent<SpaceWarpController>();
        CustomEntityComponent go = levelFactory.GetObject("warp", index);
        // The colour name comes from settings.warps at the same index as the character, so the
        // index must be valid for that array.
        string color = settings.warps[index];
        go.transform.localPosition = settings.warpPosition;
        go.SetState("idle", WrapMode.Loop);
        go.gameObject.SetActive(false);

        warpController.AddWarp(go, color);
    }

    private void CreatePlanets()
    {
        SpacePlanetController planetController = new SpacePlanetController(this);

        for (int i = 0; i < SpaceShooterSettings.PLANETS_QUANTITY; ++i)
        {
            // Two copies of each planet index are made: j 0 is placed on the right, because its x
            // is negated, and j 1 on the left.
            for (int j = 0; j < 2; j++)
            {
                CustomEntityComponent planet = levelFactory.GetObject("planets", i);
                Transform transform = planet.transform;
                planet.SetState("default", WrapMode.Loop);
                planet.gameObject.SetActive(false);
                planetController.AddPlanet(transform, planet.gameObject, j);

                float x = GetPlanetX(planet);

                // Planets with index 0 mirror the j 0 copy, planets with index 1 mirror the j 1
                // copy, and so on, alternating which side is flipped.
                if (i % 2 == j)
                {
                    transform.localScale = new Vector3(-1, 1, 1);
                }

                if (j == 0)
                {
                    x *= -1;
                }

                transform.localPosition = new Vector3(x, settings.planetPositions[j].y, settings.planetPositions[j].z);
            }
        }

        // Called after every planet has been added.
        planetController.AddParallax();
    }

    private float GetPlanetX(CustomEntityComponent planet)
    {
        // planetX equals leftX, so the result is the x at which the planet's left edge meets the
        // screen's left edge. With screenWidth 1024 and width 200 it is -512 + 100 = -412, and
        // CreatePlanets turns it into 412 for the right-hand copy.
        float width = planet.wrapper.LocalContentRect.width;
        float leftX = -settings.screenWidth / 2 + width / 2f;
        float rightX = settings.screenWidth / 2 - width / 2f;
        float planetX = -settings.screenWidth / 2 + width / 2f;
        return Mathf.Clamp(planetX, leftX, rightX);
    }

    private void CreateCover()
    {
        BackgroundMovement backgroundMovement = levelFactory.gameObject.AddComponent<BackgroundMovement>();
        var cover = levelFactory.GetObject("cover");
        var line = levelFactory.GetObject("line");
        cover.transform.localPosition = settings.coverPosition;
        line.transform.localPosition = settings.linePosition;
        cover.SetState("default", WrapMode.Loop);
        line.SetState("default", WrapMode.Loop);
        // this.line is the field; the local line is the factory object that receives the
        // component.
        this.line = line.gameObject.AddComponent<SpaceAsteroidsLine>();
        backgroundMovement.Init(cover.transform, this);
    }

    private void CreateScoreBoard()
    {
        GameObject scoreParentGo = new GameObject("score");
        // Needs cachedTransform, which Init sets before CreateSceneObjects runs.
        scoreParentGo.transform.parent = cachedTransform;
        scoreParentGo.transform.localPosition = settings.scorePosition;
        scoreCounter = new SpaceScoreCounter();
        scoreController = scoreParentGo.gameObject.AddComponent<CustomScoreController>();
        // Both handlers are attached before Init is called on the score controller.
        scoreController.ScoreChanged += OnScoreChanged;
        scoreController.ScoreInit += OnScoreInit;
        scoreController.Init(this, SpaceShooterSettings.SCORE_CHANGE_TIME);
    }

    private void CreateWeldano(int index)
    {
        CustomEntityComponent weldano = levelFactory.GetObject("weldano", index);
        CustomEntityComponent laser = CreateLaser();
        weldano.transform.localPosition = settings.weldanoPosition;
        weldanoController = weldano.gameObject.AddComponent<SpaceWeldanoController>();
        weldanoController.Init(weldano, laser, this, settings);
    }

    private CustomEntityComponent CreateLaser()
    {
        CustomEntityComponent go = levelFactory.GetObject("laser");
        go.transform.localPosition = settings.laserPosition;
        return go;
    }

    public SpaceShooterButton GetButton(int colorIndex, int shapeIndex, Vector3 position)
    {
        CustomEntityComponent goComponent = levelFactory.GetObject("buttons", colorIndex);
        var shape = settings.shapes[shapeIndex];
        goComponent.SetState(shape, WrapMode.Loop);
        goComponent.transform.localPosition = position;
        GameObject go = goComponent.gameObject;
        SpaceShooterButton button = go.AddComponent<SpaceShooterButton>();
        button.Init(colorIndex, shapeIndex, this);

        // Each button's touch is added to the card through AddTouch.
        AddTouch(go.AddComponent<TouchComponent>());

        return button;
    }

    public void OnScoreInit(TextMesh textField)
    {
        SpaceShooterSettings.ScoreTextSettings textSettings = new SpaceShooterSettings.ScoreTextSettings();

        Font font = Resources.Load("Fonts/DRAguSans-Bold") as Font;
        // The font's material is shared, so its colour applies to every text using this font
        // material.
        font.material.color = textSettings.fontColor;
        textField.font = font;
        textField.GetComponent<Renderer>().sharedMaterial = font.material;
        textField.characterSize = textSettings.characterSize;
        textField.fontSize = textSettings.fontSize;
        textField.anchor = textSettings.textAnchor;
        textField.alignment = textSettings.textAlignment;
    }

    public void SubmitGameOver()
    {
        // Reports the card as succeeded to the CardComponent.
        card.OnCardSuccess();
    }

    public void AddTouch(TouchComponent touch)
    {
        // Adds the touch to the card's list of touch components; RemoveTouch is the matching
        // removal.
        card.touchComponents.Add(touch);
    }

    public void RemoveTouch(TouchComponent touch)
    {
        card.touchComponents.Remove(touch);
    }

    public void SubmitScore(bool rightAction)
    {
        // A right action adds scoreCounter.ScoreCount to the score. A wrong one only resets the
        // counter, and the score stays as it is.
        if (rightAction)
        {
            scoreController.AddScore(scoreCounter.ScoreCount);
        }
        else
        {
            scoreCounter.ResetScoreCount();
        }

        // The event is posted for right and for wrong actions alike.
        SendEvent(rightAction);
    }

    private void SendEvent(bool rightAction)
    {
        string gameName = SpaceShooterSettings.name;
        // Tutorial actions are reported under their own event name, apart from normal play.
        string eventName = IsTutorialOn ? "StandaloneTutorialEvent" : "StandaloneActionEvent";

        string result = rightAction ? "right" : "wrong";

        // The time reported is the card's time from its ScoreBoard.
        float time = CardScoreBoard.CardTime;
        NotificationCenter.Instance.PostNotification(
            this,
            NotificationName.ON_STANDALONE_EVENT,
            new NotificationArgsStandaloneEvent(gameName, eventName, result, time));
    }
}
