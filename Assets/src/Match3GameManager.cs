/*
 * Runs one match-3 card. Init builds the settings, logic, view and sound components and subscribes
 * to level state changes, and the first CardPlaying state starts the board. Gameplay work flows
 * through three queues of actions polled in Update. Rest items always advance, logic actions
 * advance next, and effects advance only when no logic action is pending. Input stays disabled
 * while anything is queued and comes back once all three queues drain, unless the level was marked
 * complete; then the card is reported successful. Scores, the tutorial flag and the toy index live
 * in shared main storage.
 */
using Velnezo.StandAloneGames.MainLogic;
using System.Collections.Generic;
using Velnezo.StandAloneGames;
using UnityEngine;
using System.Linq;

public class Match3GameManager : BaseCustomLogic
{
    public static Match3GameManager Instance;
    Template curTemplate;

    public LevelFactory levelFactory;
    public ScenariosObject scenario;
    public Match3Logic logic;
    public Match3View view;
    public Match3Control control;

    public StandAloneSoundPlayerComponent soundPlayer;

    public Match3Settings settings;
    public Match3LogicCounter logicCounter;
    public Match3GUICounter guiCounter;
    public Match3TutorialStepAnim tutorialAnim;

    CardComponent card;
    TouchComponent touchComp;
    
    ScoreBoard CardScoreBoard;

    List<Match3IAction> actionsQueue;
    List<Match3IAction> effectsQueue;
    List<Match3IAction> restQueue; //animations and other rest

    public bool IsTutorialOn 
    { 
        get{ return StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn; } 
        set{ StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = value; } 
    }

    public int ToyIndex
    {
        get{return StandaloneMainStorage.Instance.MenuLevelMediator.InputData.StartElementIndex;}
    }

    public int movesCount = 0;
    public bool inputEnabled = true;
    public bool currentLevelCompleted = false;
    public bool levelCompleted = false;
    public bool gameStarted = false;
    public bool paused = false;

    public int Scores
    {
        get 
        {
            return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores;
        }
        set
        {
            StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = value;
        }
    }
    public bool notInited = true;

    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        // Statics from an earlier run are cleared first. This also nulls Instance, so Instance is
        // set again right after and before settings.Init, whose tutorial setup reads
        // Match3GameManager.Instance.ToyIndex.
        CleanUpValues ();

        Instance = this;
        actionsQueue = new List<Match3IAction>();
        effectsQueue = new List<Match3IAction>();
        restQueue = new List<Match3IAction>();
        curTemplate = currentTemplate;

        this.levelFactory = levelFactory;
        this.scenario = scenario;

        card = levelFactory.gameObject.GetComponent<CardComponent>();
        CardScoreBoard = this.gameObject.GetComponent<ScoreBoard>();

        settings = this.gameObject.AddComponent<Match3Settings>();
        settings.Init(scenario);

        // The tutorial tables hold 36 entries laid out as six rows of six, so any other grid size
        // turns the tutorial off.
        if(settings.cols != 6 || settings.rows != 6)
        {
            IsTutorialOn = false;
        }

        logic = base.gameObject.AddComponent<Match3Logic>();
        view = this.gameObject.AddComponent<Match3View>();
        soundPlayer = base.gameObject.AddComponent<StandAloneSoundPlayerComponent>();
        soundPlayer.ChooseOneRandomBackSound = true;

        // Input stays off until Update finds all queues empty.
        DisableInput();

        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;

        gameStarted = false;
    }

    private void OnDestroy()
    {
        if (LevelLogic.Instance != null)
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

    public void StartGame()
    {
        DisableInput();

        logic.Init(levelFactory, curTemplate, scenario);
        view.Init(levelFactory, scenario);
        // Control and touch components go on the view's blank field, which view.Init sets up just
        // above. The touch component is then registered with the card.
        control = view.blankGameField.AddComponent<Match3Control>();
        touchComp = view.blankGameField.AddComponent<TouchComponent>();
        card.touchComponents.Add(touchComp);
        if(IsTutorialOn)
        {
            tutorialAnim = new Match3TutorialStepAnim();
            EnqueueRest(tutorialAnim);
        }
        else
        {
            EnqueueAction(new Match3LogicCheckMoves(false));
        }

        gameStarted = true;
    }

    /// <summary>
    /// CardReload resets only the score and move count; the board and queues stay as they are.
    /// </summary>
    void OnLevelStateChanged(LevelState state)
    {
        if(state == LevelState.CardPlaying)
        {
            if(!gameStarted)
            {
                StartGame();
            }

            paused = false;
        }
        if(state == LevelState.CardPaused)
        {
            paused = true;
        }
        if(state == LevelState.CardReload)
        {
            Scores = 0;
            movesCount = 0;
        }
    }

    public void EnqueueAction(Match3IAction action)
    {
        this.actionsQueue.Add(action);
    }

    public void EnqueueEffect(Match3IAction action)
    {
        this.effectsQueue.Add(action);
    }

    public void EnqueueRest(Match3IAction action)
    {
        this.restQueue.Add(action);
    }

    /// <summary>
    /// Prefers the SwfWrapper content rect and falls back to SpriteRenderer bounds in world units.
    /// An object with neither component throws.
    /// </summary>
    public float GetWidth(GameObject go)
    {
        if(go.GetComponent<SwfWrapper>() != null)
        {
            return go.GetComponent<SwfWrapper>().ContentRect.width;
        }

        return go.GetComponent<SpriteRenderer>().bounds.size.x;
    }

    public float GetHeight(GameObject go)
    {
        if(go.GetComponent<SwfWrapper>() != null)
        {
            return go.GetComponent<SwfWrapper>().ContentRect.height;
        }

        return go.GetComponent<SpriteRenderer>().bounds.size.y;
    }

    public void EnableInput()
    {
        inputEnabled = true;
    }
    public void DisableInput()
    {
        inputEnabled = false;
    }

    /// <summary>
    /// Runs the head action. A finished one is removed and the next runs in the same frame, so
    /// several instant actions can finish together. Returns true while an action is still running
    /// and false once the queue is empty.
    /// </summary>
    bool UpdateQueue(List<Match3IAction> queue)
    {
        while(queue.Count > 0)
        {
            queue[0].Update();

            if(queue[0].IsDone())
            {
                queue.RemoveAt(0);
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    void ReGenerateLevel()
    {
        if(tutorialAnim != null)
        {
            tutorialAnim.OnDestroy ();
        }
        levelCompleted = false;
        currentLevelCompleted = false;
        actionsQueue = new List<Match3IAction>();
        restQueue = new List<Match3IAction>();
        effectsQueue = new List<Match3IAction>();

        Match3Logic.Instance.ReInit();
        Match3View.Instance.ReInit();

        DisableInput();
        Match3ProcessInput.lastCellTouched = -1000;

        if(IsTutorialOn)
        {
            tutorialAnim = new Match3TutorialStepAnim();
            EnqueueRest(tutorialAnim);
        }
        else
        {
            EnqueueAction(new Match3LogicCheckMoves(false));
        }
    }

    /// <summary>
    /// Destroys the tutorial animation and gui counter, and nulls the static instances and stored
    /// input shared by the match-3 classes. lastCellTouched goes back to -1000.
    /// </summary>
    private void CleanUpValues()
    {
        if(tutorialAnim != null)
        {
            tutorialAnim.OnDestroy ();
        }
        logicCounter = null;
        if(guiCounter != null)
        {
            guiCounter.OnDestroy();
            guiCounter = null;
        }
        Match3View.Instance = null;
        Match3Logic.Instance = null;
        Match3GameManager.Instance = null;
        Match3GUIChangeCharacterState.Instance = null;
        Match3GUIGemsChangeState.Instance = null;
        Match3ProcessInput.storedInput = null;
        Match3ProcessInput.storedConnectors = null;
        Match3ProcessInput.freeConnectors = null;
        Match3ProcessInput.lastCellTouched = -1000;
    }

    /// <summary>
    /// Grants the bonus of the first entry, in enumeration order, whose key exceeds movesCount,
    /// then sets the counter's score to 0.1 below its target. Visiting 5, 10, 100 with 7 moves
    /// skips 5 and adds 500. 100 or more moves add nothing.
    /// </summary>
    private void AddMovesScore()
    {
        var baseScores = settings.movesScores;

        for(int i=0; i<baseScores.Count; i++)
        {
            var item = baseScores.ElementAt(i);

            if(movesCount < item.Key)
            {
                logicCounter.IncScore(item.Value);
                logicCounter.score = logicCounter.targetScore - 0.1f;
                return;
            }
        }
    }

    /// <summary>
    /// levelCompleted is set first so Update stops before the static instances are cleared and the
    /// card is reported.
    /// </summary>
    private void SetLevelComplete()
    {
        levelCompleted = true;
        CleanUpValues ();
        card.OnCardSuccess ();
    }
        
    void Update()
    {
        if(paused || levelCompleted)
            return;

        if(logicCounter != null) 
        {
            logicCounter.Update();
        }
        if(guiCounter != null)
        {
            guiCounter.Update();
        }
        // Rest items advance every frame, whatever the other queues are doing.
        UpdateQueue(restQueue);

        bool doLogicFlag = true;
        if(UpdateQueue(actionsQueue)) 
        {
            doLogicFlag = false;
        }
        // Effects wait until the action queue is empty.
        if(doLogicFlag)
        {
            if(UpdateQueue(effectsQueue)) 
            {
                doLogicFlag = false;
            }
        }

        // Reached once all queues are empty while input is off. Here either the level completes,
        // once, or input returns.
        if(actionsQueue.Count == 0 && effectsQueue.Count == 0 && restQueue.Count == 0 && !inputEnabled)
        {
            if(currentLevelCompleted)
            {
                if(!levelCompleted)
                {
                    SetLevelComplete();
                }
            }
            else
            {
                if(notInited)
                {
                    notInited = false;
                }
                
                EnableInput();
            }
        }
    }

    /// <summary>
    /// Posts a standalone event with the app name, a tutorial or action type, "right" or "wrong",
    /// and the card's current time.
    /// </summary>
    public void SendEvent(bool rightAction)
    {
        var appName = settings.appName;
        var type = IsTutorialOn ? "StandaloneTutorialEvent" : "StandaloneActionEvent";
        var text = rightAction ? "right" : "wrong";
        var time = CardScoreBoard.CardTime;

        NotificationCenter.Instance.PostNotification (this, NotificationName.ON_STANDALONE_EVENT, 
            new NotificationArgsStandaloneEvent(appName, type, text, time));
    }
}
