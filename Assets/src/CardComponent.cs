/*
 * Runs one card. Init stores the card, builds the question UI, creates the success algorithm from
 * the card's script, subscribes to level state and notifications and adds a ScoreBoard seeded with
 * the card's point balance. Each frame, Update sends each new touch to the frontmost enabled touch
 * component it hits. After each engine notification, OnAction asks the algorithm whether the
 * submitted action was right and reports card success or, after enough wrong actions, card fail.
 * It also serves filters by looking up card objects by id or tag, and plays the question voice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Braredex;
using System.Linq;
using System.Collections;
using System;
using Braredex.Localization;
using SuccessAlgoritmFilters;
using Braredex.Tutorial;


public class CardComponent : MonoBehaviour, IFilterEntitySource<string, string>
{
	public List<EntityComponent> entitiesComponents = new List<EntityComponent>();	
	public List<TouchComponent> touchComponents = new List<TouchComponent>();
	public List<DropZoneComponent> dropZoneComponents = new List<DropZoneComponent>();
    public ICardSuccessAlgorithm successAlgorithmComponent;	
	public Card currentCard;
	public GameObject InGameUIobject { get; private set; }
	/// <summary>
	/// Finger ids, as strings, already handled since their Began phase; each is removed when its
	/// touch ends or is cancelled, so a press starts at most one click.
	/// </summary>
	private readonly List<string> ignoredTouchesList = new List<string>();	
    /// <summary>
    /// Wrong actions on this card; this class only increments it.
    /// </summary>
    private int failsCountToAutoReload;
	/// <summary>
	/// Delegates to the algorithm, so Init must have run first.
	/// </summary>
	public bool IsCardSuccess
	{
		get { return successAlgorithmComponent.IsCardComplete(); }
	}

	public bool IsHasTutorial
	{
		get { return !string.IsNullOrEmpty(currentCard.tutorialLogic); }
	}
	
	/// <summary>
	/// Set by any tap or drop notification; this class never clears it.
	/// </summary>
	public bool isActedOnCard;

    public void OnCardFail()
    {
        LevelLogic.Instance.PreAutoCardFail(successAlgorithmComponent);
    }
    public void OnCardSuccess()
    {
        LevelLogic.Instance.PreAutoCardSuccess(successAlgorithmComponent);
    }
    public void OnCardEnd()
    {
        LevelLogic.Instance.PreAutoCardEnd(successAlgorithmComponent);
    }

    public void Init(Card card)
	{
		currentCard = card;
        SetQuestionText();
        successAlgorithmComponent = new CardSuccessAlgorithm(this, currentCard.successAlgorithmScript);
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
		NotificationCenter.Instance.AddObserver(this, OnAction, NotificationName.AFTER_ENGINE);
		NotificationCenter.Instance.AddObserver(this, n => { isActedOnCard = true; }, NotificationName.ON_TAP);
		NotificationCenter.Instance.AddObserver(this, n => { isActedOnCard = true; }, NotificationName.ON_RIGHT_DROP);
		NotificationCenter.Instance.AddObserver(this, n => { isActedOnCard = true; }, NotificationName.ON_WRONG_DROP);
		NotificationCenter.Instance.AddObserver(this, OnDragObjectStopDrag, NotificationName.ON_DRAG_OBJECT_STOP_DRAG);
		NotificationCenter.Instance.AddObserver(this, StartTutorial, NotificationName.ON_TUTORIAL_START);
		NotificationCenter.Instance.AddObserver(this, OnPlayQuestionSound, NotificationName.ON_QUESTION);
		NotificationCenter.Instance.AddObserver(this, OnPlayQuestionSound, NotificationName.ON_WELDANO_ICON_CLICKED);
        ScoreBoard board = gameObject.AddComponent<ScoreBoard>();
        board.InitScore(card.algorithm.pointBalance);
	}
	private void OnDragObjectStopDrag(Notification notification)
	{
		NotificationArgsObjectStopDrag args = notification.GetArgs<NotificationArgsObjectStopDrag>();
		foreach (DropZoneComponent dropZone in dropZoneComponents) {
			// The drop goes to the first zone in list order that contains the position and has
			// room, unless the object was hidden; the break keeps it to one zone.
			if (dropZone.IsDropOnZone(args.position) && dropZone.CheckMaxObjecct() && !args.hided) {
				dropZone.DropInZone(notification);
				break;
			}
		}
	}
	
	private void Update() {
        if (InputBlocker.Instance.Blocked) { return; }
		if (Input.touchCount > 0) {
			// Ascending sort by local z then reverse puts the highest z first. Example: z values
			// 1, 3, 2 are checked as 3, 2, 1.
			touchComponents.Sort(SortByZ);
			touchComponents.Reverse();
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Began) {
					if (!ignoredTouchesList.Contains(touch.fingerId.ToString())) {
						Vector2 position = touch.position;
						for (int index = 0; index < touchComponents.Count; index++) {
							if (touchComponents[index].enabled && touchComponents[index].gameObject.activeInHierarchy) {
								if (touchComponents[index].CheckCollision(position)) {
									touchComponents[index].StartClick(touch.fingerId, position);
									break;
								}
							}
						}
						// Recorded even when nothing was hit, so a finger that began on empty
						// space triggers nothing until it is lifted.
						ignoredTouchesList.Add(touch.fingerId.ToString());
					}
				}
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					if (ignoredTouchesList.Contains(touch.fingerId.ToString())) {
						ignoredTouchesList.Remove(touch.fingerId.ToString());
					}
				}
			}
		}
	}

	int SortByZ(TouchComponent x, TouchComponent y)
	{
		return x.transform.localPosition.z.CompareTo(y.transform.localPosition.z);
	}

	/// <summary>
	/// Only the level-state handler is removed here; notification observers are left registered.
	/// </summary>
	void OnDisable() {
        LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

	/// <summary>
	/// Creates a tutorial holder under the card, parses this card's tutorial into a command queue
	/// and hands it to an executor on the same holder.
	/// </summary>
	private  void StartTutorial(Notification obj)
	{
		var holder = new GameObject("Tutorial Manager Holder");
		var manager = holder.AddComponent<Braredex.Tutorial.Manager>();
		manager.Init();
        manager.gameObject.transform.SetParent(transform);

		var parser = new TutorialParser();
		var commandsQueue = parser.ParseAndExecuteCardTutorial(this);

		var executor = holder.AddComponent<CardTutorialExecutor>();
		executor.ExecuteCardTutorial(commandsQueue);
	}

	private void SetQuestionText()
	{   
        InGameUIobject = Instantiate(Resources.Load("Game_UI")) as GameObject;
        InGameUIobject.transform.SetParent(transform);
        Text text = InGameUIobject.GetComponent<GUIGame>().textFiled;
        InGameUIobject.GetComponent<Canvas>().worldCamera = Camera.main;

        var localizationComponent = text.gameObject.GetComponent<LocalizedText>();
        if (localizationComponent == null) localizationComponent = text.gameObject.AddComponent<LocalizedText>();
		// Platform newlines are stripped from the question text before it is shown.
		localizationComponent.SetTextDirectly(currentCard.questionMainText.Replace(Environment.NewLine, string.Empty));	    
	}
	
	private void OnAction(Notification obj)
	{
		// Completion is checked only after a right action.
		if (successAlgorithmComponent.IsActionRight()) {
			if (successAlgorithmComponent.IsCardComplete()) {
                OnCardSuccess();
			}
		} else {
            failsCountToAutoReload++;
            // Example: with a limit of 3, the third wrong action calls OnCardFail, and so does
            // every later one, since the counter keeps growing.
            if (failsCountToAutoReload >= currentCard.failsCountToAutoReload)
            {
                OnCardFail();
            }
		}
	}
	
	private void OnLevelStateChanged(LevelState state)
	{
		switch (state) {
			case LevelState.CardPlaying:
				// Posting ON_QUESTION also replays the question voice through this card's own
				// observer.
				NotificationCenter.Instance.PostNotification(this, NotificationName.ON_QUESTION);
				NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_RESUME);
				break;
			case LevelState.CardPaused:
				// The voice is faded when the card pauses.
				AudioProvider.VoicePlayer.FadeVolume(1.5f, 0.0f);
				NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_PAUSE);
				break;
			case LevelState.CreateCard:
				NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_STARTED);
				break;
		}
	}

	/// <summary>
	/// Used by the engine: submits the notification, then reports whether the algorithm judged it
	/// right.
	/// </summary>
	public bool SubmitSuccessAction (Notification n) {
		successAlgorithmComponent.SubmitAction(n);
		return successAlgorithmComponent.IsActionRight();
	}

	public IFilterEntity<string, string> EntityForId(string enityId)
	{
        foreach (var item in currentCard.cardObjects)
        {
            Debug.Log(item.EntityId);
        }
		// Returns null when no card object has the id; every id is logged first.
		return currentCard.cardObjects.Find(c => c.EntityId == enityId);
	}

	public ICollection<IFilterEntity<string, string>> EntitiesWithTag(string entityTag)
	{
		return (from cardObject in currentCard.cardObjects
			where cardObject.HasTag(entityTag)
			select (IFilterEntity<string, string>)cardObject).ToList();
	}

	public List<EntityComponent> GetCurrentCardEntities() {
		return entitiesComponents;
	}

	private void OnPlayQuestionSound(Notification notification)
	{
		PlayQuestionSound();
	}

	/// <summary>
	/// 0 means not played yet, a positive value counts plays and -1 means stopped.
	/// </summary>
	private int playCount = 0;

	public void PlayCustomQuestionSound(string id)
	{
		currentCard.questionSoundId = id;
		// Abs turns a stopped -1 into 1, so the custom sound plays without the first-play argument
		// of 1.5.
		playCount = Mathf.Abs(playCount);
		PlayQuestionSound();
	}

	public void StopCustomQuestionSound()
	{
		playCount = -1;
	}

	private void PlayQuestionSound()
	{
		if (string.IsNullOrEmpty(currentCard.questionSoundId)) { return; }
		// Stopped playback (-1) skips the sound until PlayCustomQuestionSound resets the counter.
		if (playCount >= 0) {
			AudioProvider.VoicePlayer.Volume = 1.0f;
			AudioProvider.VoicePlayer.PlaySound(currentCard.questionSoundId, playCount == 0 ? 1.5f : 0);
			playCount++;
		}
	}
}
