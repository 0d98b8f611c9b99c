using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the Level scene. It loads the level that the player model names as last played, parses it
/// and builds its cards one at a time: with CustomCardBuilder when the card has a template (a
/// mini-game, picked by the product in LevelFactory), otherwise with CardBuilder. Each card goes
/// CreateCard, CardPlaying (CardPaused while paused), CardChanging while its end shows, then
/// NextCard or CardReload; after the last card the player's level result is set and the state
/// becomes FinalScreen.
/// </summary>
public class LevelLogic : MonoBehaviour
{
	/// <summary>
	/// Time a finished card stays on screen for its success or fail animations.
	/// </summary>
	private const float CardEndDelay = 2f;

	public static LevelLogic Instance { get; private set; }

	public event Action<LevelState> onLevelStateChanged;
	public event Action<bool> PauseChanged;
	/// <summary>
	/// Raised once a card has replaced another (next, previous or reload), telling whether it has a tutorial.
	/// </summary>
	public event Action<bool> onCardChanged;
	public event Action<int> onCurrentCardNumber;

	public Level currentLevel;
	public string levelString;
	/// <summary>
	/// One score per card, in card order; a card's maximum is its pointBalance.cardPoints.
	/// </summary>
	public List<CardScore> scores;
	public bool isPausedNow;

	private readonly ChangeLevelStateMachine changeLevelStatesMachine = new ChangeLevelStateMachine();
	private CardBuilder cardBuilder;
	private CustomCardBuilder customCardBuilder;
	private GameObject cardObject;

	public int CurrentCardNumber { get; private set; }

	public LevelState LevelState
	{
		get { return changeLevelStatesMachine.CurrentState; }
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_LEVEL_PREPARE);
		LevelHeader header = GameModel.Map.course.GetLevelById(GameModel.Player.LastLevelPlayedId);
		Holder.ResourceLoader.LoadJsonWithFiles<LevelJsonObject>(header.filename, OnLevelLoaded, LoadBase.ResourceContext.Level);
	}

	private void OnLevelLoaded(LevelJsonObject levelJson)
	{
		using (var converter = new LevelJsonConverter())
		{
			currentLevel = converter.LevelParsingJson(levelJson);
		}
		levelString = currentLevel.id;
		scores = currentLevel.cards.Select(card => new CardScore(card.algorithm.pointBalance.cardPoints)).ToList();
		cardBuilder = new CardBuilder(currentLevel);
		customCardBuilder = new CustomCardBuilder(currentLevel);
		if (AudioProvider.BackgroundMusicPlayer != null)
		{
			AudioProvider.BackgroundMusicPlayer.PlayMusicShuffle(currentLevel.backgroundSoundIds);
		}
		BuildCard(0);
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_LEVEL_STARTED);
		StartCard();
	}

	private void SetState(LevelState state)
	{
		changeLevelStatesMachine.SetState(state);
		if (onLevelStateChanged != null)
		{
			onLevelStateChanged(state);
		}
	}

	private void BuildCard(int number)
	{
		CurrentCardNumber = number;
		Card card = currentLevel.cards[number];
		cardObject = (card.template != null ? customCardBuilder : cardBuilder).BuildCard(number);
		cardObject.SetActive(true);
	}

	/// <summary>
	/// A card with an auto-start tutorial shows it the first time the card starts.
	/// </summary>
	private void StartCard()
	{
		SetState(LevelState.CreateCard);
		SetState(isPausedNow ? LevelState.CardPaused : LevelState.CardPlaying);
		if (onCurrentCardNumber != null)
		{
			onCurrentCardNumber(CurrentCardNumber);
		}
		var cardComponent = cardObject.GetComponent<CardComponent>();
		Card card = cardComponent.currentCard;
		if (cardComponent.IsHasTutorial && card.isAutoStartTutorial && !card.isTutorialUsed)
		{
			card.isTutorialUsed = true;
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_TUTORIAL_START);
		}
	}

	/// <summary>
	/// Closes the current card, then builds card number, or sets the level result and shows the
	/// final screen when number is past the last card.
	/// </summary>
	private IEnumerator ChangeCard(int number, LevelState state, float delay)
	{
		SetState(LevelState.CardChanging);
		yield return new WaitForSeconds(delay);
		SetState(state);
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_CLOSED);
		cardObject.SetActive(false);
		DestroyImmediate(cardObject);
		if (number < currentLevel.cards.Count)
		{
			BuildCard(number);
			StartCard();
			if (onCardChanged != null)
			{
				onCardChanged(cardObject.GetComponent<CardComponent>().IsHasTutorial);
			}
			yield break;
		}
		float maxPoints = scores.Sum(score => score.MaxScore);
		GameModel.Player.SetLevelResult(maxPoints > 0 ? CalculatePointsForLevel() / maxPoints : 1f);
		SetState(LevelState.FinalScreen);
	}

	private void EndCard(CardEndStates endState, int nextNumber, float delay)
	{
		if (!changeLevelStatesMachine.canChange)
		{
			return;
		}
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_ENDED, new NotificationArgsCardEnd(endState));
		StartCoroutine(ChangeCard(nextNumber, nextNumber == CurrentCardNumber ? LevelState.CardReload : LevelState.NextCard, delay));
	}

	/// <summary>
	/// The card's rule is met: the card plays its success and the level moves on.
	/// </summary>
	public void PreAutoCardSuccess(ICardSuccessAlgorithm algorithm)
	{
		FinishCard(true, CurrentCardNumber + 1);
	}

	/// <summary>
	/// Too many wrong actions: the card plays its fail and is built again. A standalone game ("sa:"
	/// topic) is over instead: the level ends, so that its GUI shows the win screen with the score.
	/// </summary>
	public void PreAutoCardFail(ICardSuccessAlgorithm algorithm)
	{
		FinishCard(false, GameModel.SettingsWrapper.App.Topic.StartsWith("sa:") ? currentLevel.cards.Count : CurrentCardNumber);
	}

	/// <summary>
	/// A game card ended: success or fail as its algorithm says, and the level moves on either way.
	/// </summary>
	public void PreAutoCardEnd(ICardSuccessAlgorithm algorithm)
	{
		FinishCard(algorithm.IsCardComplete(), CurrentCardNumber + 1);
	}

	private void FinishCard(bool isSuccess, int nextNumber)
	{
		if (changeLevelStatesMachine.canChange)
		{
			NotificationCenter.Instance.PostNotification(this, isSuccess ? NotificationName.ON_CARD_SUCCESS : NotificationName.ON_CARD_FAIL);
			EndCard(isSuccess ? CardEndStates.AutoSuccess : CardEndStates.AutoFail, nextNumber, CardEndDelay);
		}
	}

	/// <summary>
	/// The level GUI's next button skips the card, as a success when its rule is already met.
	/// </summary>
	public void NextButtonClick(ChangeCardAnim anim)
	{
		bool isSuccess = cardObject.GetComponent<CardComponent>().IsCardSuccess;
		EndCard(isSuccess ? CardEndStates.SkipSuccess : CardEndStates.SkipFail, CurrentCardNumber + 1, 0f);
	}

	public void NextCardUI()
	{
		EndCard(CardEndStates.SkipOnPause, CurrentCardNumber + 1, 0f);
	}

	public void PrevCardUI()
	{
		EndCard(CardEndStates.SkipOnPause, Mathf.Max(0, CurrentCardNumber - 1), 0f);
	}

	public void RestartButtonClick()
	{
		EndCard(CardEndStates.Reload, CurrentCardNumber, 0f);
	}

	/// <summary>
	/// The player leaves the level: the card ends as an exit and nothing moves on.
	/// </summary>
	public void CloseLevel()
	{
		if (changeLevelStatesMachine.canChange)
		{
			StopAllCoroutines();
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_ENDED, new NotificationArgsCardEnd(CardEndStates.Exit));
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_CARD_CLOSED);
			changeLevelStatesMachine.canChange = false;
		}
	}

	/// <summary>
	/// Pauses or resumes the card and its touches; isPauseMusic also pauses the level's background music, which
	/// the stand-alone games leave to their own sound players.
	/// </summary>
	public void SetPause(bool isPause, bool isPauseMusic = true)
	{
		if (cardObject != null && isPause != isPausedNow)
		{
			foreach (TouchComponent touch in cardObject.GetComponentsInChildren<TouchComponent>())
			{
				if (isPause) touch.Pause(); else touch.UnPause();
			}
		}
		isPausedNow = isPause;
		if (isPauseMusic && AudioProvider.BackgroundMusicPlayer != null)
		{
			if (isPause)
			{
				AudioProvider.BackgroundMusicPlayer.Pause();
			}
			else
			{
				AudioProvider.BackgroundMusicPlayer.Unpause();
			}
		}
		LevelState state = isPause ? LevelState.CardPaused : LevelState.CardPlaying;
		if (changeLevelStatesMachine.canChange && LevelState != state)
		{
			SetState(state);
		}
		if (PauseChanged != null)
		{
			PauseChanged(isPause);
		}
	}

	public void SetCurrentCardResult(float points, float time)
	{
		CardScore score = scores[CurrentCardNumber];
		score.CurrentScore = points;
		score.currentCardTime = time;
		score.cardSessionTime += time;
		score.wasPlayed = true;
	}

	public float CalculatePointsForLevel()
	{
		return scores.Sum(score => score.currentScore);
	}

	public int CountPlayedCards()
	{
		return scores.Count(score => score.wasPlayed);
	}
}
