/*
 * Scores the current card. Action notifications add or subtract fixed points, and when the card
 * ends, a success bonus plus a speed bonus is added before the total and elapsed time go to
 * LevelLogic. FixedUpdate advances the card timer while not paused and posts a help-button
 * notification once minTime has passed. LevelLogic's CreateCard state resets the timer and points.
 * InitScore must supply the point balance before timing starts or any scoring notification
 * arrives.
 */
using System;
using UnityEngine;

public class ScoreBoard : BaseComponent {

    private CardsObjectSuccessAlgorithmPointBalance pointsBalance;

    [SerializeField]
    private float cardTime;
    [SerializeField]
    private float pointsForCard;

    private float helpTime;
    private bool notificationHelpButtonSent;
    private bool isPaused;

    public float CardTime {
        get { return cardTime; }
    }

    public float PointsForCard {
        get { return pointsForCard; }
    }

    void Start() {
        NotificationCenter.Instance.AddObserver(this, OnSuccessAlgorithm, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnFailAlgorithm, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnSuccessAlgorithm, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnFailAlgorithm, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, CalculatePoints, NotificationName.ON_CARD_ENDED);
        LevelLogic.Instance.onLevelStateChanged += StartCardTimer;
    }

    void OnDestroy() {
        LevelLogic.Instance.onLevelStateChanged -= StartCardTimer;
    }

    void FixedUpdate() {
        if (isPaused)
            return;

        cardTime += Time.fixedDeltaTime;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so both timers advance by the
        // same amount.
        helpTime += Time.deltaTime;

        // The flag is private and never cleared, so this notification is sent at most once per
        // component.
        if (helpTime >= pointsBalance.minTime && !notificationHelpButtonSent) {
            helpTime = 0f;
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SHOW_HELP_BUTTON);
            notificationHelpButtonSent = true;
        }
    }

    public void CalculatePoints(Notification notification) {
        CardEndStates state = notification.GetArgs<NotificationArgsCardEnd>().state;
        switch (state) {
            // Only these three success states earn bonuses; any other end state keeps only the
            // points gathered from actions.
            case CardEndStates.ClickSuccess:
            case CardEndStates.SkipSuccess:
            case CardEndStates.AutoSuccess:
                pointsForCard += pointsBalance.successPoints;
                if (cardTime < pointsBalance.maxTime)
                    pointsForCard += (pointsBalance.maxTime - Mathf.Max(cardTime, pointsBalance.minTime)) / (pointsBalance.maxTime - pointsBalance.minTime) * pointsBalance.speedPoints;
                break;
        }
        // Reported for every end state, including failures.
        LevelLogic.Instance.SetCurrentCardResult(pointsForCard, cardTime);
    }

    public void InitScore(CardsObjectSuccessAlgorithmPointBalance cardsObjectSuccessAlgorithmPointBalance) {
        pointsBalance = cardsObjectSuccessAlgorithmPointBalance;
    }

    public override void SetPauseObject(bool isPaused) {
        this.isPaused = isPaused;
        // Setting isPaused stops FixedUpdate from advancing either timer.
        base.SetPauseObject(isPaused);
    }

    /// <summary>
    /// Only CreateCard has an effect. Any value not listed reaches the default and throws.
    /// </summary>
    void StartCardTimer(LevelState obj) {
        switch (obj) {
            case LevelState.Init:
                break;
            case LevelState.CreateCard:
                cardTime = 0f;
                pointsForCard = 0f;
                break;
            case LevelState.CardPlaying:
                break;
            case LevelState.CardPaused:
                break;
            case LevelState.CardReload:
                break;
            case LevelState.CardChanging:
                break;
            case LevelState.NextCard:
                break;
            case LevelState.FinalScreen:
                break;
            default:
                throw new ArgumentOutOfRangeException("obj");
        }
    }

    void OnFailAlgorithm(Notification obj) {
        // Nothing clamps the total, so it can fall below zero.
        pointsForCard -= pointsBalance.actionFailPoints;
    }

    void OnSuccessAlgorithm(Notification obj) {
        pointsForCard += pointsBalance.actionSuccessPoints;
    }
}
