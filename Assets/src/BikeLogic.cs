/*
 * Runs one odd-or-even number bike game inside a card. On Init it picks which parity the player
 * must collect, builds the view, parses the difficulty scenarios from the scenario's jVars, and
 * resets any existing fuel manager and HUD. The level stays paused until the card-started
 * notification, which shows the rule banner and unpauses. Card pause and resume notifications and
 * the level's final-screen state pause the effects and animations. GameComplete and GameOver
 * report the result to the card component, and tutorial, bike index and score values pass through
 * the shared menu-level mediator.
 */
using System;
using Braredex.Localization;
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Velnezo.StandAloneGames.MainLogic;
using Random = System.Random;

public class BikeLogic : BaseCustomLogic
{
	public enum GameCondition
	{
		Odd,
		Even
	}

	/// <summary>
	/// Set at the start of Init; other bike classes reach the running game through it.
	/// </summary>
	public static BikeLogic Instance;
	public BikeView view;
	private Template currentTemplate;
	public List<BikeScenariosDifficulty> scenarios;
	public LevelFactory levelFactory;
	private ScoreBoard cardScoreBoard;
	public bool currentLevelCompleted;
	private CardComponent card;
	public Stopwatch stopWatch;
	private static Dictionary<string, int> agv;

	/// <summary>
	/// Chosen in SelectGameCondition; the number manager and the HUD text both read it.
	/// </summary>
	public GameCondition CurrentGameCondition { get; set; }

	/// <summary>
	/// Blocks HUD banners while set; set by card pause and by the final screen, and cleared by card
	/// resume only outside the tutorial.
	/// </summary>
	public bool IsPaused { get; set; }

	public bool inputEnabled = true;
	public bool notInited = true;

	public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
	{
		Instance = this;
		this.levelFactory = levelFactory;
		view = gameObject.AddComponent<BikeView>();
		// Picked before view.Init so the rule is already known while the view is built.
		SelectGameCondition();
		view.Init(levelFactory, scenario);
		// Stays paused until CardStarted clears it.
		LevelLogic.Instance.isPausedNow = true;
		NotificationCenter.Instance.AddObserver(this, CardStarted, NotificationName.ON_CARD_STARTED);
		scenarios = BikeScenariosParcer.ParseScenarios(ScenarioParamsConverter.ConvertJVars<BikeScenariosByDifficultyFromJson>(scenario.jVars));
		card = levelFactory.gameObject.GetComponent<CardComponent>();

		// An existing fuel manager and HUD are reset for the new run and its rule.
		if (BikeFuelManager.Instance != null)
		{
			BikeFuelManager.Instance.Reset();
		}

		if (BikeGUI.Instance != null)
		{
			BikeGUI.Instance.Reset();
		}

		LevelLogic.Instance.onLevelStateChanged += CheckFinalScreen;
		stopWatch = new Stopwatch();

		if (IsTutorialOn)
		{
			BikeTutorial bikeTutorial = gameObject.AddComponent<BikeTutorial>();
			bikeTutorial.Init(levelFactory);
		}

		NotificationCenter.Instance.AddObserver(this, Resume, NotificationName.ON_CARD_RESUME);
		NotificationCenter.Instance.AddObserver(this, Pause, NotificationName.ON_CARD_PAUSE);
		Application.targetFrameRate = 60;
		// Road speed goes back to its base constant for each new run.
		BikeSettings.ROAD_MOVEMENT_SPEED = BikeSettings.ROAD_MOVEMENT_CONST;
	}

	private void Pause(Notification obj)
	{
		view.BikeEffectsPlayer.Pause();
		IsPaused = true;
	}

	private void Resume(Notification obj)
	{
		view.BikeEffectsPlayer.Unpause();

		// During the tutorial IsPaused stays set, so banners remain blocked.
		if (IsTutorialOn)
		{
			return;
		}

		IsPaused = false;
	}

	void CheckFinalScreen(LevelState state)
	{
		// Only the final screen matters; other state changes are ignored.
		if (state != LevelState.FinalScreen)
		{
			return;
		}

		LevelLogic.Instance.isPausedNow = true;
		Instance.IsPaused = true;
		BikeObjectPool.Instance.PauseAllAnimations();
		view.BikeEffectsPlayer.Pause();
	}

	public void GameComplete(string stats)
	{
		card.OnCardSuccess();
	}

	public void GameOver(string stats)
	{
		card.OnCardFail();
	}

	public void LevelComplete(string textToShow)
	{
		BikeGUI.Instance.ShowNotificationText(textToShow);
	}

	public bool IsTutorialOn
	{
		get { return StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn; }
		set { StandaloneMainStorage.Instance.MenuLevelMediator.Tutorial.IsTutorialOn = value; }
	}

	public int BikeIndex
	{
		get { return StandaloneMainStorage.Instance.MenuLevelMediator.InputData.StartElementIndex; }
	}

	public int Scores
	{
		get { return StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores; }
		set { StandaloneMainStorage.Instance.MenuLevelMediator.OutputData.Scores = value; }
	}

	ScoreBoard CardScoreBoard
	{
		// Looked up once on first use and then cached.
		get { return cardScoreBoard ?? (cardScoreBoard = GetComponent<ScoreBoard>()); }
	}

	void CardStarted(Notification obj)
	{
		BikeGUI.Instance.ShowNotificationText(CurrentGameCondition == GameCondition.Even ? Localization.GetString("Collect even numbers") : Localization.GetString("Collect odd numbers"));
		LevelLogic.Instance.isPausedNow = false;
		BikePlayerStateMachine.Instance.CurrentState = BikePlayerStateMachine.States.Afterfail;
	}

	public void SelectGameCondition()
	{
		string beforeLast = PlayerPrefs.GetString("beforeLastCondition");
		string last = PlayerPrefs.GetString("lastCondition");

		// Two equal stored values force the other rule, so the same rule never comes up three
		// times in a row: stored odd and odd give Even and leave odd then even. Any other equal
		// stored text matches no case and changes nothing.
		if (beforeLast == last && !string.IsNullOrEmpty(last))
		{
			switch (last)
			{
				case "odd":
					CurrentGameCondition = GameCondition.Even;
					SetLastConditionToPrefs("even");
					break;
				case "even":
					CurrentGameCondition = GameCondition.Odd;
					SetLastConditionToPrefs("odd");
					break;
			}
		}
		else
		{
			Array values = Enum.GetValues(typeof(GameCondition));
			// The integer Range excludes its upper bound, so it draws index 0 or 1 with equal
			// chance; System.Random is aliased, which is why the full name is needed.
			CurrentGameCondition = (GameCondition) values.GetValue(UnityEngine.Random.Range(0, values.Length));

			switch (CurrentGameCondition)
			{
				case GameCondition.Odd:
					SetLastConditionToPrefs("odd");
					break;
				case GameCondition.Even:
					SetLastConditionToPrefs("even");
					break;
			}
		}
	}

	private void SetLastConditionToPrefs(string lastCondition)
	{
		// Moves the previous last value into beforeLast before storing the new one.
		PlayerPrefs.SetString("beforeLastCondition", PlayerPrefs.GetString("lastCondition"));
		PlayerPrefs.SetString("lastCondition", lastCondition);
	}

	public void SendEvent(bool rightAction)
	{
		// Tutorial actions are reported under a different source; the time is the card's elapsed
		// time from the score board.
		string eventSource = IsTutorialOn ? "StandaloneTutorialEvent" : "StandaloneActionEvent";
		string rl = rightAction ? "right" : "wrong";
		float time = CardScoreBoard.CardTime;

		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_STANDALONE_EVENT, new NotificationArgsStandaloneEvent("Bike", eventSource, rl, time));
	}

	public void StartTimer()
	{
		stopWatch.Reset();
		stopWatch.Start();
	}

	public void StopTimer(string place)
	{
		// Logs the elapsed time with the caller's label, then stops; StartTimer restarts from
		// zero.
		Debug.LogWarning(stopWatch.Elapsed + "  " + place);
		stopWatch.Stop();
	}
}
