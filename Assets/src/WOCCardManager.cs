/*
 * Drives one interactive card. Once the level reaches its card-creation state, it builds a
 * background, optional idle layers and a tappable animated entity from the template's named
 * objects, then steps through a chain of tap animations on each touch. After the last tap, a card
 * whose photo hasn't been shown runs a photo sequence (start, looping idle, final) together with a
 * completion effect and a fact text. The sequence's end marks the photo as shown and posts a
 * notification. Animation-end callbacks advance the tap and photo counters and switch input back
 * on, so taps are ignored while a one-shot animation plays.
 */
using System;
using System.Collections.Generic;
using Braredex.SWF;
using UnityEngine;

public class WOCCardManager : BaseCustomLogic
{
    public WOCSettings settings;

    /// <summary>
    /// Set once StartGame has run, so a repeated CreateCard state doesn't build a second set of
    /// entities.
    /// </summary>
    private bool gameStarted;
    public LevelFactory LevelFactory
    {
        get
        {
            return this.levelFactory;
        }
    }
    private Braredex.SWF.AnimationPlayer photoAnimation;
    private MovementLoopComponent loopMovementComponent;
    private ObjectWithStates onStartState;
    /// <summary>
    /// Index 0 holds the looping idle from animatedTapIdle, and indices 1 to tapsCount hold the
    /// animatedTap objects in template order; for example, three animatedTap objects give four
    /// entries.
    /// </summary>
    private List<ObjectWithStates> tapStates;
    /// <summary>
    /// Optional loops from additionalTapIdle; entry k-1 replaces the plain idle after tap k
    /// finishes.
    /// </summary>
    private List<ObjectWithStates> tapIdleStates;
    /// <summary>
    /// Current index into tapStates: 0 means idle, and the value wraps back to 0 after passing
    /// tapsCount.
    /// </summary>
    private int tapState;
    private int tapsCount;

    /// <summary>
    /// Photo sequence step: 0 before the photo appears, 1 while start plays, 2 during the looping
    /// idle and 3 while final plays; ChangePhotoState increments it after each step.
    /// </summary>
    private int photoState;

    public bool InputEnabled
    {
        get
        {
            return this.inputEnabled;
        }
        set
        {
            // Until CreateBackground has added the touch component, assignments are ignored
            // entirely, including the stored flag, so InputEnabled keeps its previous value.
            if (this.touchComp != null)
            {
                this.inputEnabled = value;
                this.touchComp.enabled = value;
                // The tap hint follows input availability only before the photo is shown; after
                // that it is left as it is.
                if (!this.PhotoShown && this.tapText != null)
                {
                    this.tapText.GameObject.SetActive(value);
                }
            }
        }
    }

    public Braredex.SWF.AnimationPlayer Animation
    {
        get
        {
            // Looks up the tap entity's first active AnimationPlayer on first use and caches it;
            // tapEntity must already exist, so this is valid only after CreateTapEntity.
            return this.animation ?? (this.animation = this.tapEntity.gameObject.GetComponentInChildren<Braredex.SWF.AnimationPlayer>(false));
        }
    }

    public bool PhotoShown { get; private set; }
    private WOCTouchControl touchControl;
    private Template template;
    private CustomEntityComponent backgroundEntity;
    private CustomEntityComponent photoEntity;
    private CustomEntityComponent tapEntity;
    private CustomEntityComponent completeEffect;

    private LevelFactory levelFactory;
    private CardComponent card;
    private bool inputEnabled = true;
    private TouchComponent touchComp;
    private Braredex.SWF.AnimationPlayer animation;
    private StandaloneMeshTextObject tapText;
    private StandaloneMeshTextObject factText;

    public WOCCardManager()
    {
        PhotoShown = false;
    }
    
    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        this.levelFactory = levelFactory;
        card = levelFactory.gameObject.GetComponent<CardComponent>();
        // Silences the card's custom question sound; CreateFactText starts it again when the fact
        // appears.
        card.StopCustomQuestionSound();
        template = currentTemplate;
        settings = new WOCSettings(scenario);
        // Reads the template now so StartGame and the tap handlers can index into ready-made state
        // lists; onStartState stays null when the template has no onStart states.
        InitOnStartState();
        InitTapStates();
        InitAdditionalTapIdles();
        gameStarted = false;

        // An already completed level skips the photo sequence: with PhotoShown set here, taps and
        // the end of the last tap animation loop the tap chain instead, and the fact text is shown
        // right away.
        LevelProgress progress = GameModel.Player.GetProgress(GameModel.Player.LastLevelPlayedId);
        if (progress != null && progress.type == LevelType.Completed)
        {
            PhotoShown = true;
            CreateFactText();
        }

        // Entities are built only when the level reports CreateCard; OnDestroy removes this
        // handler again.
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    private void OnDestroy()
    {
        if (LevelLogic.Instance != null)
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

    private void InitOnStartState()
    {
        if (!TemplateHasObjectStates("onStart"))
        {
            return;
        }
        onStartState = levelFactory.GetObjectSettings("onStart", 0);
    }

    private void InitAdditionalTapIdles()
    {
        tapIdleStates = new List<ObjectWithStates>();
        if (!TemplateHasObjectStates("additionalTapIdle"))
        {
            return;
        }
        var additionalTapIdlesObject = template.objectsGroup.Find((TemplateObject c) => c.name == "additionalTapIdle");
        for (int i = 0; i < additionalTapIdlesObject.objects.Count; i++)
        {
            tapIdleStates.Add(levelFactory.GetObjectSettings("additionalTapIdle", i));
        }
    }

    private bool TemplateHasObjectStates(string objectName)
    {
        var templateObject = template.objectsGroup.Find((TemplateObject c) => c.name == objectName);
        // True only when the named group exists, holds at least one object and that first object
        // defines states; the group's other objects are not checked.
        return templateObject != null && templateObject.objects.Count > 0 && templateObject.objects[0].states.Length > 0;
    }

    private void InitTapStates()
    {
        tapStates = new List<ObjectWithStates>();
        // Index 0 is always the idle, even when the template has no animatedTap group and
        // tapsCount stays 0.
        tapStates.Add(levelFactory.GetObjectSettings("animatedTapIdle", 0));
        var animatedTap = template.objectsGroup.Find((TemplateObject c) => c.name == "animatedTap");
        if (animatedTap != null)
        {
            tapsCount = animatedTap.objects.Count;
        }
        for (int i = 0; i < tapsCount; i++)
        {
            tapStates.Add(levelFactory.GetObjectSettings("animatedTap", i));
        }
    }

    public CustomEntityComponent GenerateObject(string name, int index = 0)
    {
        CustomEntityComponent ce = levelFactory.GetObject(name, index);
        return ce;
    }

    /// <summary>
    /// Once the photo sequence has started (photoState above 0) and the photo isn't shown yet, taps
    /// advance the photo; otherwise they advance the tap chain. Input is then switched off until an
    /// animation-end handler turns it back on.
    /// </summary>
    public void ProcessTap()
    {
        if(!PhotoShown && photoState != 0)
        {
            ChangePhotoState();
        }
        else
        {
            ChangeTapState();
        }
        
        InputEnabled = false;
    }

    private void OnLevelStateChanged(LevelState state)
    {
        if(state == LevelState.CreateCard && !gameStarted)
        {
            StartGame();
        }
    }

    private void StartGame()
    {
        // CreateBackground must run first, because it adds the touch component without which
        // InputEnabled assignments, including the one in PlayOnStartAnimation, are ignored.
        CreateBackground();
        CreateBackIdle();
        CreateTopIdle();
        CreateTapEntity();
        gameStarted = true;
    }

    private void CreateTopIdle()
    {
        if (!TemplateHasObjectStates("topIdle"))
        {
            return;
        }

        CustomEntityComponent topIdle = GenerateObject("topIdle");
        topIdle.SetState("default", WrapMode.Loop, false, true, true);
        topIdle.gameObject.transform.localPosition = settings.topIdleEntityPosition;
    }

    private void CreateBackIdle()
    {
        if (!TemplateHasObjectStates("backIdle"))
        {
            return;
        }

        CustomEntityComponent backIdle = GenerateObject("backIdle");
        backIdle.SetState("default", WrapMode.Loop, false, true, true);
        backIdle.gameObject.transform.localPosition = settings.backIdleEntityPosition;
    }

    private void PlayOnStartAnimation()
    {
        // Input stays off until OnStartLabelEnd switches the entity to the idle and enables it.
        InputEnabled = false;
        tapEntity.SetNewObjectWithStates(onStartState);
        tapEntity.SetState("default", WrapMode.Once, false, true, true);
        Animation.OnPlayEnd += OnStartLabelEnd;
    }

    private void CreateTapEntity()
    {
        // The tap hint exists only for a card whose photo hasn't been shown; the null check keeps
        // a single instance.
        if(tapText == null && !PhotoShown) 
        {
            tapText = new StandaloneMeshTextObject(transform, "TapText", settings.tapTextSize, settings.tapTextColor);
            tapText.Text = settings.tapTextString;
            tapText.FontSize = settings.fontTextSize;
            tapText.GameObject.transform.localPosition = settings.tapTextPosition;
        }

        tapEntity = GenerateObject("animatedTapIdle");
        // Renamed after creation, so the scene object reads animatedTap even though it was built
        // from the idle template object.
        tapEntity.gameObject.name = "animatedTap";
        if (onStartState != null)
        {
            PlayOnStartAnimation();
        }
        else
        {
            tapEntity.SetState("default", WrapMode.Loop, false, true, true);
        }
        tapEntity.transform.localPosition = settings.tapEntityPosition;
    }

    private void OnStartLabelEnd(AnimationPlayer obj)
    {
        // Unsubscribes first so later animation ends on the same player don't run this handler
        // again.
        Animation.OnPlayEnd -= OnStartLabelEnd;
        SetNewTapState(0);
        InputEnabled = true;
    }

    private void CreateFactText()
    {
        if (factText != null)
        {
            return;
        }
        factText = new StandaloneMeshTextObject(transform, "FactText", settings.factTextSize, settings.factTextColor);
        factText.FontSize = settings.fontTextSize;
        // Turns each literal backslash-n sequence stored in the scenario text into a real line
        // break.
        factText.Text = settings.scenarioSettings.factText.Replace("\\n", "\n");
        factText.Anchor = TextAnchor.MiddleCenter;
        factText.Alignment = TextAlignment.Center;
        factText.FontStyle = UnityEngine.FontStyle.Bold;
        factText.GameObject.transform.localPosition = settings.factTextPosition;
        // The fact text and question sound appear together, whether called from Init for a
        // completed level or from the first photo step.
        card.PlayCustomQuestionSound(card.currentCard.questionSoundId);
    }

    private void CreatePhotoEntity()
    {
        // Repeated calls reuse the first photo entity and its animation player.
        if (photoEntity != null)
        {
            return;
        }
        photoEntity = GenerateObject("photo");
        photoEntity.gameObject.name = "photoEntity";
        photoEntity.transform.localPosition = settings.photoEntityPosition;
        // Cached for the photo end handlers, which subscribe on this player rather than on the tap
        // entity's.
        photoAnimation = photoEntity.gameObject.GetComponentInChildren<Braredex.SWF.AnimationPlayer>(false);
    }

    private void CreateCompleteEffect()
    {
        if (completeEffect != null)
        {
            return;
        }
        completeEffect = GenerateObject("completeEffect");
        completeEffect.transform.localPosition = settings.completeEffectPosition;
        completeEffect.SetState("default", WrapMode.Once, false, true, true);
    }

    private void CreateBackground()
    {
        backgroundEntity = GenerateObject("cardBackground");
        backgroundEntity.SetState("default", WrapMode.Loop, false, true, true);
        // Both components sit on the background, so its area takes the touches; InputEnabled later
        // toggles this TouchComponent.
        touchControl = backgroundEntity.gameObject.AddComponent<WOCTouchControl>();
        touchComp = backgroundEntity.gameObject.AddComponent<TouchComponent>();
        card.touchComponents.Add(touchComp);
        backgroundEntity.transform.localPosition = settings.backgroundPosition;
        AddAnimatedBackground();
    }

    private void AddAnimatedBackground()
    {
        if(!TemplateHasObjectStates("cardBackgroundEffect"))
        {
            return;
        }

        // A container under this card parents the effect copies and carries the movement
        // component.
        GameObject animatedEffectsContainer = new GameObject("AnimatedBackEffect");
        animatedEffectsContainer.transform.parent = gameObject.transform;
        animatedEffectsContainer.transform.localPosition = settings.animatedBackEffectPosition;
        List<GameObject> backgroundObjects = new List<GameObject>();
        // Three copies of the same looping effect are generated and handed to the movement
        // component together.
        int LoopCount = 3;
        for (int i = 0; i < LoopCount; i++)
        {
            CustomEntityComponent backgroundEffect = GenerateObject("cardBackgroundEffect");
            backgroundEffect.SetState("default", WrapMode.Loop, false, true, true);
            GameObject go = backgroundEffect.gameObject;
            go.transform.parent = animatedEffectsContainer.transform;
            backgroundObjects.Add(go);
        }

        // Rect takes x, y, width and height: the zone starts at x = -600 and is 1200 wide, so it
        // spans -600 to 600 horizontally, with y and height both 768.
        Zone flowZone = new Zone()
        {
            id = "001",
            placementType = "center",
            frame = new Rect(-600, 768f, 1200, 768)
        };

        // minSpeed and maxSpeed are both 30, leaving no speed range.
        MovementSettings movementSettings = new MovementSettings()
        {
            movementType = MovementType.VerticalFromTopToBottomMovement,
            movementZone = flowZone,
            minSpeed = 30,
            maxSpeed = 30,
        };
        loopMovementComponent = animatedEffectsContainer.AddComponent<MovementLoopComponent>();
        loopMovementComponent.InitMovement(backgroundObjects, settings.animatedBackEffectPosition, MovementLoopComponent.AlignmentType.None, movementSettings);
        loopMovementComponent.StartMovement();
    }

    private void SetNewTapState(int stateIndex)
    {
        tapEntity.SetNewObjectWithStates(tapStates[stateIndex]);
        // Only the idle at index 0 loops; tap animations play once so their end can fire
        // OnTapLabelEnd.
        tapEntity.SetState("default", stateIndex == 0 ? WrapMode.Loop : WrapMode.Once, false, true, true);
    }

    private void ChangeTapState()
    {
        // Example with tapsCount 2: taps move tapState to 1, then 2, and the next call gives 3,
        // which wraps to 0 and either replays the onStart animation or restores the idle with
        // input enabled.
        tapState++;
        if (tapState > tapsCount)
        {
            tapState = 0;
            // When an onStart animation exists, the method returns early and OnStartLabelEnd later
            // sets state 0 and enables input.
            if(onStartState != null)
            {
                PlayOnStartAnimation();
                return;
            }
            InputEnabled = true;
        }
        SetNewTapState(tapState);
        // The idle loops, so only tap animations attach an end handler.
        if (tapState > 0)
        {
            Animation.OnPlayEnd += OnTapLabelEnd;
        }
    }

    private void ChangePhotoState()
    {
        switch (photoState) {
            case 0:
                // Step 0 is reached from OnTapLabelEnd after the last tap; it shows the photo, the
                // completion effect and the fact text together and keeps input off while start
                // plays.
                CreatePhotoEntity();
                photoEntity.SetState("start", WrapMode.Once, false, true, true);
                CreateCompleteEffect();
                CreateFactText();
                InputEnabled = false;
                break;
            case 1:
                // Reached from OnPhotoLabelEnd when start finishes: the photo loops, the effect is
                // hidden and taps are accepted again, with the next tap going to step 2 through
                // ProcessTap.
                photoEntity.SetState("idle", WrapMode.Loop, false, true, true);
                completeEffect.wrapper.IsVisible = false;
                InputEnabled = true;
                break;
            case 2:
                photoEntity.SetState("final", WrapMode.Once, false, true, true);
                InputEnabled = false;
                break;
            default:
                break;
        }

        // Step 1 loops and never ends, so it is the only step without an end handler.
        if(photoState != 1)
        {
            photoAnimation.OnPlayEnd += OnPhotoLabelEnd;
        }

        // Incremented after the switch, so the end handler sees the following step number; for
        // example, after step 0 it sees 1.
        photoState++;
    }

    private void OnTapLabelEnd(AnimationPlayer animationPlayer)
    {
        Animation.OnPlayEnd -= OnTapLabelEnd;
        // After the last tap animation, a card whose photo hasn't been shown starts the photo
        // sequence at step 0; otherwise the chain wraps through ChangeTapState.
        if(tapState == tapsCount)
        {
            if(!PhotoShown)
            {
                ChangePhotoState();
            }
            else
            {
                ChangeTapState();
            }
            return;
        }

        // A tap idle is used only when tap number tapState has a matching entry; for example, with
        // one additional idle, tap 1 loops tapIdleStates[0] and tap 2 falls back to the plain
        // idle.
        if (tapState < 1 || tapIdleStates.Count < 1 || tapState > tapIdleStates.Count)
        {
            SetNewTapState(0);
        }
        else
        {
            tapEntity.SetNewObjectWithStates(tapIdleStates[tapState-1]);
            tapEntity.SetState("default", WrapMode.Loop, false, true, true);
        }
        InputEnabled = true;
    }

    private void OnPhotoLabelEnd(AnimationPlayer animationPlayer)
    {
        photoAnimation.OnPlayEnd -= OnPhotoLabelEnd;
        switch(photoState)
        {
            // photoState 1 means start has ended, so the sequence moves on to the looping idle.
            case 1:
                ChangePhotoState();
                break;
            case 2:
                InputEnabled = true;
                break;
            case 3:
                // photoState 3 means final has ended: the photo is hidden and marked shown, and
                // ChangeTapState moves tapState past tapsCount back to 0, restoring the idle or
                // the onStart animation.
                photoEntity.wrapper.IsVisible = false;
                PhotoShown = true;
                NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_TASK_SHOWN);
                ChangeTapState();
                break;
        }
    }
}
