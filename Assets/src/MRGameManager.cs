
/*
 * Runs one game card as a Unity component. Init builds the settings, sound player, session, logic,
 * GUI, input components and progress bars, then disables input and queues a task-generation
 * action. Each unpaused frame, Update advances the progress bars, the parallax world and three
 * action queues, with the actions queue taking priority over the effects queue. When every queue
 * is empty and input is still disabled, Update either finishes the level or re-enables input.
 * Other classes reach the manager through the static Instance, and tutorial state and scores are
 * read from and written to the shared StandaloneMainStorage mediator.
 */
using Velnezo.StandAloneGames.MainLogic;

using UnityEngine;

public class MRGameManager : BaseCustomLogic
{
	/// <summary>
	/// Set at the start of Init and cleared in OnDestroy.
	/// </summary>
	public static MRGameManager Instance;
    public MRLogic logic;
    public MRGui gui;

    public MRControl control;
    public MRSettings settings;
    public MRLogicGameSession session;
    public StandAloneSoundPlayerComponent soundPlayer;
    public MRTutorialStepAnim tutorialAnim;

    private ScoreBoard CardScoreBoard;

    /// <summary>
    /// Grows only through IncDistance and becomes Scores in SetLevelComplete, cast to int so it is
    /// truncated: 12.9 gives 12.
    /// </summary>
    public float distace;
    /// <summary>
    /// Starts true and Init clears it only outside the tutorial, so tutorial runs never build up
    /// distance.
    /// </summary>
    public bool hideDistance = true;
    public LevelFactory levelFactory;
    public Template currentTemplate;
    public CardComponent card;
    private TouchComponent touchComp;

    /// <summary>
    /// restQueue advances every unpaused frame, while effectsQueue runs only on frames where
    /// actionsQueue.Update returns false.
    /// </summary>
    private MRActionsQueue actionsQueue;
    private MRActionsQueue effectsQueue;
    private MRActionsQueue restQueue;

    public MRLogicProgressBar logicProgressBar;
    public MRGUIProgressBar guiProgressBar;

    public bool inputEnabled = true;
    public bool notInited = true;
    /// <summary>
    /// Checked in Update only once all queues are empty and input is disabled; when true, the level
    /// finishes instead of input being re-enabled.
    /// </summary>
    public bool currentLevelCompleted;
    public int taskNumber;
    public int tutorialStepsCount;
    public bool paused;

    public bool IsTutorialOn
    {
        get { return StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn; }
        set { StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = value; }
    }

    public int Scores
    {
        get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; }
        set { StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = value; }
    }

    public int CarIndex
    {
        get { return StandaloneMainStorage.Instance.MenuLevelMediator.InputData.StartElementIndex; }
    }

    public void IncDistance(float increment)
    {
        // Skipping here keeps distace unchanged, so the score stays at its prior value in tutorial
        // or hidden mode.
        if (IsTutorialOn || hideDistance)
            return;

        distace += increment;
    }

    private void OnDestroy()
    {
        Instance = null;
        if (LevelLogic.Instance != null)
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        CleanUpValues();
    }

    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        // Resets the static input and state holders so nothing from an earlier card carries into
        // this one.
        CleanUpValues();

        Instance = this;

        if (!IsTutorialOn)
            hideDistance = false;

        CardScoreBoard = gameObject.GetComponent<ScoreBoard>();

        actionsQueue = new MRActionsQueue();
        effectsQueue = new MRActionsQueue();
        restQueue = new MRActionsQueue();

        this.levelFactory = levelFactory;
        card = levelFactory.gameObject.GetComponent<CardComponent>();

        settings = new MRSettings(scenario);
        tutorialStepsCount = settings.tutorialStepsCount;

        soundPlayer = gameObject.AddComponent<StandAloneSoundPlayerComponent>();
        soundPlayer.ChooseOneRandomBackSound = true;
        soundPlayer.SetBackgroundSoundsVolume(0.3f);

        session = new MRLogicGameSession(this);
        logic = new MRLogic(this);
        gui = new MRGui(this);

        // Both components go on the first background object, so gui must be built before this
        // line, and the card keeps the touch component in its touchComponents list.
        control = gui.background[0].AddComponent<MRControl>();
        touchComp = gui.background[0].AddComponent<TouchComponent>();

        card.touchComponents.Add(touchComp);

        logicProgressBar = new MRLogicProgressBar(this);
        guiProgressBar = new MRGUIProgressBar(this);

        // Input stays off until Update finds all queues drained after the generated task has
        // played out.
        DisableInput();

        EnqueueAction(new MRLogicGenerateTask(this));

        // Removing before adding keeps a repeated Init from subscribing the handler twice.
        LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    /// <summary>
    /// States other than CardPlaying and CardPaused leave paused and the parallax movement as they
    /// are.
    /// </summary>
    private void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.CardPlaying)
        {
            if (gui != null && gui.parallaxWorld != null)
                gui.parallaxWorld.UnPauseMovement();
            paused = false;
        }

        if (state == LevelState.CardPaused)
        {
            if (gui != null && gui.parallaxWorld != null)
                gui.parallaxWorld.PauseMovement();
            paused = true;
        }
    }

    public void EnqueueAction(Match3IAction action)
    {
        actionsQueue.Enqueue(action);
    }

    public void EnqueueEffect(Match3IAction action)
    {
        effectsQueue.Enqueue(action);
    }

    public void CleanUpEffectsQueue()
    {
        effectsQueue.Clean();
    }

    public void EnqueueRest(Match3IAction action)
    {
        restQueue.Enqueue(action);
    }

    /// <summary>
    /// Uses the SwfWrapper content rect when that component exists; otherwise it reads
    /// SpriteRenderer bounds, so the object needs one of the two.
    /// </summary>
    public float GetWidth(GameObject go)
    {
        if (go.GetComponent<SwfWrapper>() != null)
            return go.GetComponent<SwfWrapper>().ContentRect.width;

        return go.GetComponent<SpriteRenderer>().bounds.size.x;
    }

    public float GetHeight(GameObject go)
    {
        if (go.GetComponent<SwfWrapper>() != null)
            return go.GetComponent<SwfWrapper>().ContentRect.height;

        return go.GetComponent<SpriteRenderer>().bounds.size.y;
    }

    public void EnableInput()
    {
        inputEnabled = true;
        gui.InputEnabled();
    }

    public void DisableInput()
    {
        inputEnabled = false;
        gui.InputDisabled();
    }

    private void SetLevelComplete()
    {
        // currentLevelCompleted is cleared so the next idle frame re-enables input instead of
        // finishing the level again.
        CleanUpValues();
        currentLevelCompleted = false;
        Scores = (int)distace;
        gui.OnGameFinish();
        card.OnCardSuccess();
    }

    private void CleanUpValues()
    {
        MRProcessInput.storedInput = null;
        MRProcessInput.lastCellTouched = -1000;
        MRGUIChangeCharacterState.Instance = null;
        MRGUIGemsChangeState.Instance = null;
    }

    private void OnDrawGizmos()
    {
        if (gui != null && gui.gameField != null)
            gui.gameField.OnDrawGizmos();
    }

    private void Update()
    {
        // While paused, the progress bars, the parallax world and all queues freeze together.
        if (paused)
            return;

        if (logicProgressBar != null)
        {
            logicProgressBar.Update();
        }

        if (guiProgressBar != null)
        {
            guiProgressBar.Update();
        }

        if (gui.parallaxWorld != null)
            gui.parallaxWorld.Update();

        restQueue.Update();

        // A true result ends the frame early, so effects and the idle check wait until the actions
        // queue reports false.
        if (actionsQueue.Update())
            return;

        if (effectsQueue.Update())
            return;

        // Reached only when neither queue update returned true; the inner inputEnabled check makes
        // the finish or enable step run once per drained period.
        if (actionsQueue.IsEmpty() && effectsQueue.IsEmpty() && restQueue.IsEmpty())
        {
            if (!inputEnabled)
            {
                if (currentLevelCompleted)
                {
                    SetLevelComplete();
                }
                else
                {
                    if (notInited)
                        notInited = false;

                    EnableInput();
                }
            }
        }
    }

    public void SendEvent(bool rightAction)
    {
        string appName = settings.appName;
        // Tutorial actions and normal actions are posted under different event names, each tagged
        // right or wrong and carrying the card time from the ScoreBoard.
        string eventName = IsTutorialOn ? "StandaloneTutorialEvent" : "StandaloneActionEvent";
        string param = rightAction ? "right" : "wrong";

        float cardTime = CardScoreBoard.CardTime;

        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_STANDALONE_EVENT,
            new NotificationArgsStandaloneEvent(appName, eventName, param, cardTime));
    }
}
