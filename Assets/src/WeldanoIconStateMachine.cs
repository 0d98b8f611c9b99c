/*
 * Animates the character icon as a small state machine. Setting CurrentState to a new value raises
 * an event whose handler stops the running coroutine and animation, then starts the clip for that
 * state. Idle loops random idle clips, while click, question, success and fail play a clip while
 * the voice player is busy and then return to Idle. After a level starts, LevelLogic events and
 * card success or fail notifications drive the states, and scene loads and map builds reset them
 * to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Braredex.SWF;
using UnityEngine;
using UnityEngine.UI;

public class WeldanoIconStateMachine : MonoBehaviour
{
    public enum States
    {
        Nothing,
        Idle,
        Pause,
        Unpause,
        OnClick,
        Question,
        CardFail,
        CardSuccess,
    }

    /// <summary>
    /// Seconds PlayIdle waits between random idle clips.
    /// </summary>
    public const float TIME_BETWEEN_IDLE_ANIMATIONS = 2f;

    [SerializeField] private Button weldanoButton;
    [SerializeField] private Braredex.SWF.AnimationPlayer weldanoAnimationPlayer;

    /// <summary>
    /// True while a click, question, success or fail clip is running. Only entering Idle clears it,
    /// and clicks are ignored while it is set.
    /// </summary>
    private bool isPlaying;
    private bool isPaused;
    /// <summary>
    /// Set by OnLevelWasLoaded when build index 2 is loaded, and it decides what a click plays.
    /// </summary>
    private bool isOnLevelScene;

    private States currentState;

    public States CurrentState
    {
        get
        {
            return currentState;
        }
        // Assigning the current value is ignored, so a state cannot be restarted by setting it
        // again; the event fires only on a real change.
        private set
        {
            if (currentState == value)
            {
                return;
            }

            currentState = value;
            if (weldanoStateChanged != null)
            {
                weldanoStateChanged(currentState);
            }
        }
    }

    private event Action<States> weldanoStateChanged;

    private void Awake()
    {
        // Level events are subscribed only after the level starts, because SubscribeToEvents needs
        // LevelLogic.Instance.
        NotificationCenter.Instance.AddObserver(this, SubscribeToEvents, NotificationName.ON_LEVEL_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnMapBuilt, NotificationName.ON_MAP_BUILT);

        weldanoStateChanged += OnWeldanoStateChanged;
    }

    private void Start()
    {
        weldanoButton.onClick.RemoveAllListeners();
        weldanoButton.onClick.AddListener(OnWeldanoButtonClicked);
    }

    private void OnLevelWasLoaded(int level)
    {
        // Build index 1 drops the LevelLogic subscription, and every scene load resets the state
        // to Idle.
        isOnLevelScene = level == 2;

        if (level == 1)
        {
            UnsubscribeFromEvents();
        }

        CurrentState = States.Idle;
    }

    /// <summary>
    /// Runs on each level start and adds the card success and fail observers plus the level-state
    /// handler. UnsubscribeFromEvents removes only the level-state handler.
    /// </summary>
    private void SubscribeToEvents(Notification obj)
    {
        if (LevelLogic.Instance == null)
        {
            return;
        }

        NotificationCenter.Instance.AddObserver(this, OnCardSuccess, NotificationName.ON_CARD_SUCCESS);
        NotificationCenter.Instance.AddObserver(this, OnCardFail, NotificationName.ON_CARD_FAIL);

        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    private void UnsubscribeFromEvents()
    {
        if (LevelLogic.Instance != null)
        {
            LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
        }
    }

    private void OnMapBuilt(Notification obj)
    {
        CurrentState = States.Idle;
    }

    private void OnWeldanoButtonClicked()
    {
        // Clicks are ignored when no InputBlocker exists, while it blocks input, or while a clip
        // is playing.
        if (InputBlocker.Instance == null || InputBlocker.Instance.Blocked)
        {
            return;
        }

        if (isPlaying)
        {
            return;
        }

        CurrentState = States.OnClick;
    }

    /// <summary>
    /// On NextCard or CardReload, the icon reacts only if an animation or voice is still playing:
    /// it goes to Idle when paused and to Unpause otherwise. CardPlaying passes through Unpause
    /// when paused and goes straight to Question otherwise, so both paths end in Question.
    /// </summary>
    private void OnLevelStateChanged(LevelState state)
    {
        switch (state)
        {
            case LevelState.NextCard:
            case LevelState.CardReload:
                if (weldanoAnimationPlayer.IsPlaying || AudioProvider.VoicePlayer.IsPlaying)
                {
                    CurrentState = isPaused ? States.Idle : States.Unpause;
                }
            break;

            case LevelState.CardPlaying:
                CurrentState = isPaused ? States.Unpause : States.Question;
            break;

            case LevelState.CardPaused:
                CurrentState = States.Pause;
            break;

            case LevelState.FinalScreen:
                // The level-state handler is removed at the final screen.
                UnsubscribeFromEvents();
            break;
        }
    }

    private void OnWeldanoStateChanged(States state)
    {
        // Stopping first means only one clip coroutine runs at a time, and the previous state's
        // loop or wait is cut off.
        StopAllCoroutines();
        weldanoAnimationPlayer.Stop();

        switch (state)
        {
            case States.Idle:
                isPlaying = false;
                StartCoroutine(PlayIdle());
            break;

            case States.Pause:
                Pause();
            break;

            // Unpause clears isPaused, stops voice sounds and switches straight to Question, so
            // Unpause never remains the current state.
            case States.Unpause:
                Unpause();
            break;

            case States.OnClick:
                isPlaying = true;
                if (isOnLevelScene)
                {
                    NotificationCenter.Instance.PostNotification(this, NotificationName.ON_WELDANO_ICON_CLICKED);
                    StartCoroutine(PlayQuestion());
                }
                else
                {
                    StartCoroutine(PlayRandom("onTimeout", WeldanoAnimationCases.onTimeoutLabels));
                }
            break;

            case States.Question:
                isPlaying = true;
                StartCoroutine(PlayQuestion());
            break;

            case States.CardFail:
                isPlaying = true;
                StartCoroutine(PlayRandom("onFailScreen", WeldanoAnimationCases.onFailLabels));
            break;

            case States.CardSuccess:
                isPlaying = true;
                StartCoroutine(PlayRandom("onSuccess", WeldanoAnimationCases.onSuccessLabels));
            break;
        }
    }

    private void OnCardSuccess(Notification obj)
    {
        CurrentState = States.CardSuccess;
    }

    private void OnCardFail(Notification obj)
    {
        CurrentState = States.CardFail;
    }

    /// <summary>
    /// Freezes the animation in place. isPaused stays set until Unpause runs.
    /// </summary>
    private void Pause()
    {
        isPaused = true;
        weldanoAnimationPlayer.Pause();
    }

    private void Unpause()
    {
        isPaused = false;
        AudioProvider.VoicePlayer.StopAllSounds();
        CurrentState = States.Question;
    }

    private IEnumerator PlayIdle()
    {
        // Plays the idle label once, unlooped, and then after one frame loops forever: wait two
        // seconds, pick a random idle label and wait for it to finish. Only a state change stops
        // the loop.
        weldanoAnimationPlayer.Play("weldano idle ", false);
        yield return null;

        while(true)
        {
            yield return new WaitForSeconds(TIME_BETWEEN_IDLE_ANIMATIONS);
            string randomIdleLabel = WeldanoAnimationCases.idleLabels[UnityEngine.Random.Range(0, WeldanoAnimationCases.idleLabels.Length)];
            weldanoAnimationPlayer.IsLooped = false;
            yield return StartCoroutine(weldanoAnimationPlayer.PlayWithWait(randomIdleLabel));
        }
    }

    /// <summary>
    /// If the assistant data has no media for the event, it returns to Idle without playing
    /// anything. Otherwise it starts a random unlooped clip with a random voice sound for that
    /// event and waits until the voice stops before going Idle.
    /// </summary>
    private IEnumerator PlayRandom(string eventName, string[] labels)
    {
        if (SoundIsNotExist(eventName))
        {
            CurrentState = States.Idle;
            yield break;
        }

        isPlaying = true;

        string labelToPlay = GetRandomLabelToAnimationPlay(labels);
        PlayAnimation(labelToPlay, false);

        string soundToPlay = GetRandomMediaObjectId(eventName);
        AudioProvider.VoicePlayer.PlaySound(soundToPlay, 0f);
        while (AudioProvider.VoicePlayer.IsPlaying)
        {
            yield return null;
        }

        weldanoAnimationPlayer.Stop();
        weldanoAnimationPlayer.IsLooped = false;
        CurrentState = States.Idle;
    }

    /// <summary>
    /// Loops a random question animation but plays no sound itself. After the frame ends it waits
    /// while the voice player reports playing, so if nothing is playing it returns to Idle right
    /// away.
    /// </summary>
    private IEnumerator PlayQuestion()
    {

        isPlaying = true;

        string labelToPlay = GetRandomLabelToAnimationPlay(WeldanoAnimationCases.onQuestionSound);
        PlayAnimation(labelToPlay, true);
        yield return new WaitForEndOfFrame();

        while (AudioProvider.VoicePlayer.IsPlaying)
        {
            yield return null;
        }

        weldanoAnimationPlayer.Stop();
        weldanoAnimationPlayer.IsLooped = false;
        CurrentState = States.Idle;
    }

    private void PlayAnimation(string label, bool isLoop)
    {
        weldanoAnimationPlayer.Stop();
        weldanoAnimationPlayer.Play(label, isLoop);
    }

    /// <summary>
    /// True when the events map is null, lacks the key, or holds an empty list. PlayRandom checks
    /// this before GetRandomMediaObjectId indexes the list.
    /// </summary>
    private bool SoundIsNotExist(string eventName)
    {
        CourseJsonAssitant assistant = GameModel.Map.assitant;
        return assistant.events == null || !assistant.events.ContainsKey(eventName) || assistant.events[eventName].Count == 0;
    }

    private string GetRandomMediaObjectId(string eventName)
    {
        CourseJsonAssitant assistant = GameModel.Map.assitant;
        // Random.Range with int arguments excludes the upper bound, so a list of 3 yields index 0,
        // 1 or 2.
        int offerIndex = UnityEngine.Random.Range(0, assistant.events[eventName].Count);
        return assistant.events[eventName][offerIndex].sound;
    }

    private string GetRandomLabelToAnimationPlay(string[] labels)
    {
        int labelIndex = UnityEngine.Random.Range(0, labels.Length);
        return labels[labelIndex];
    }
}
