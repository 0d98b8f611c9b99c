/*
 * Drives animations from a table that maps (state, action) keys to a binding name and an optional
 * follow-up key. Fillers register entries and link them during Init, which must run before Play
 * because the coroutine reads the stored wrapper. Play starts a coroutine on the host
 * MonoBehaviour that classifies the entry, raises OnAction, may switch CurrentState, and after a
 * one-shot animation loops the follow-up binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
     
	public readonly Dictionary<ActionKey, ActionState> dictionary = new Dictionary<ActionKey, ActionState>();

    private SwfWrapper wrapper;
    private string currentState;
    
    private readonly MonoBehaviour sourceMonoBehaviour;
    private IEnumerator routine;

    private enum StateActionTypes
    {
        NoNext,
        Loop,
        ChangeState,
        SwitchToSameState
    }
    
    /// <summary>
    /// Raised with the binding name and either WrapMode.Once or WrapMode.Loop; nothing happens when
    /// there are no subscribers.
    /// </summary>
    public event Action<string, WrapMode> OnAction;
    public event Action<string> OnStateChanged;

    public string CurrentState
    {
        get { return currentState; }
        // Fires OnStateChanged only when the value differs, so assigning the same state is silent.
        set
        {
            if (Equals(currentState, value))
            {
                return;
            }
            currentState = value;
            if (OnStateChanged != null)
            {
                OnStateChanged.Invoke(currentState);
            }
        }
    }

    public StateMachine(MonoBehaviour sourceMonoBehaviour)
    {
        this.sourceMonoBehaviour = sourceMonoBehaviour;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each state and action pair can be registered
    /// only once.
    /// </summary>
    public void AddToDictionary(string state, string actionName, string bindindActionName)
    {
        dictionary.Add(new ActionKey(state, actionName), new ActionState(bindindActionName));
    }
        
    /// <summary>
    /// Enum values become their names, matching the strings that fillers later pass to GetValue.
    /// </summary>
    public void AddToDictionary<T>(T zoneState, string p1, string p2)
    {
        AddToDictionary(zoneState.ToString(), p1, p2);
    }

    public void SetDefautState(string state)
    {
        currentState = state;
    }
    
    public ActionState GetValue(string state, string actionName)
    {
        var key = new ActionKey(state, actionName);
        return dictionary.ContainsKey(key) ? dictionary[key] : null;
    }

    /// <summary>
    /// The state is changed even when the game object is inactive and Play then does nothing.
    /// </summary>
    public void PlayWithForcedState(string action, string state)
    {
        CurrentState = state;
        Play(action);
    }
    
    public void Play(string action)
    {
        // Unity cannot start coroutines on an inactive game object, so the request is dropped.
        if (!sourceMonoBehaviour.gameObject.activeInHierarchy)
        {
            return;
        }
        // Only one sequence runs at a time; a new action cuts off the previous one.
        if (routine != null)
        {
            sourceMonoBehaviour.StopCoroutine(routine);
        }
        routine = Play(new ActionKey(CurrentState, action));
        sourceMonoBehaviour.StartCoroutine(routine);
    }

    private IEnumerator Play(ActionKey nextStateKey)
    {
        if (!dictionary.ContainsKey(nextStateKey))
        {
            yield break;
        }

        var nextActionState = dictionary[nextStateKey];
        var nextNextState = nextActionState.nextKey != null ? nextActionState.nextKey.state : null;

        // For example, idle pointing to itself is Loop and plays looped with no wait, while
        // Default/onFocus pointing to Focus/idle is ChangeState.
        StateActionTypes current = GetActionType(nextStateKey, nextActionState);
        switch (current)
        {
            case StateActionTypes.NoNext:
                InvokeAction(nextActionState.stateBindingName, WrapMode.Once);
                yield return sourceMonoBehaviour.StartCoroutine(WaitingForAnimationEnd());
                break;
            case StateActionTypes.Loop:
                InvokeAction(nextActionState.stateBindingName, WrapMode.Loop);
                break;
            case StateActionTypes.ChangeState:
                // The state changes before the one-shot starts, so OnStateChanged listeners
                // already see the new state while it plays.
                CurrentState = nextNextState;
                InvokeAction(nextActionState.stateBindingName, WrapMode.Once);
                if (wrapper.IsPlaying)
                {
                    yield return sourceMonoBehaviour.StartCoroutine(WaitingForAnimationEnd());
                }
                // The follow-up key's own binding is looped; if that key is unregistered, only the
                // one-shot plays.
                if (nextActionState.nextKey != null && dictionary.ContainsKey(nextActionState.nextKey))
                {
                    InvokeAction(dictionary[nextActionState.nextKey].stateBindingName, WrapMode.Loop);
                }
                break;
            case StateActionTypes.SwitchToSameState:
                InvokeAction(nextActionState.stateBindingName, WrapMode.Once);
                if (wrapper.IsPlaying)
                {
                    yield return sourceMonoBehaviour.StartCoroutine(WaitingForAnimationEnd());
                }
                if (nextActionState.nextKey != null && dictionary.ContainsKey(nextActionState.nextKey))
                {
                    InvokeAction(dictionary[nextActionState.nextKey].stateBindingName, WrapMode.Loop);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        yield return null;
    }

    private void InvokeAction(string stateName, WrapMode wrapMode)
    {
        if (OnAction != null)
        {
            OnAction.Invoke(stateName, wrapMode);
        }
    }

    private StateActionTypes GetActionType(ActionKey nextStateKey, ActionState nextActionState)
    {
        // NoNext is tested first because the later tests read nextKey.state.
        if (IsNoNext(nextActionState))
        {
            return StateActionTypes.NoNext;
        }
        if (IsLoop(nextStateKey, nextActionState))
        {
            return StateActionTypes.Loop;
        }
        if (IsChangeState(nextStateKey, nextActionState))
        {
            return StateActionTypes.ChangeState;
        }
        if (IsSwitchToSameState(nextStateKey, nextActionState))
        {
            return StateActionTypes.SwitchToSameState;
        }

        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Polls once per frame until the wrapper stops playing.
    /// </summary>
    private IEnumerator WaitingForAnimationEnd()
    {
        while (wrapper.IsPlaying)
        {
            yield return null;
        }
    }

    private bool IsNoNext(ActionState nextActionState)
    {
        return nextActionState.nextKey == null;
    }

    /// <summary>
    /// Same state but a different action, such as TapFiller's onDefault leading to Default/idle.
    /// </summary>
    private bool IsSwitchToSameState(ActionKey nextKey, ActionState nextActionState)
    {
        return Equals(nextKey.state, nextActionState.nextKey.state) &&
               nextKey.stateActionName != nextActionState.nextKey.stateActionName;
    }

    private bool IsChangeState(ActionKey nextKey, ActionState nextActionState)
    {
        return !Equals(nextKey.state, nextActionState.nextKey.state);
    }

    private bool IsLoop(ActionKey nextKey, ActionState nextActionState)
    {
        return nextKey == nextActionState.nextKey;
    }

    /// <summary>
    /// The wrapper is stored before the filler runs; every Play case except Loop reads
    /// wrapper.IsPlaying.
    /// </summary>
    public void Init(IFiller filler, SwfWrapper wrapper)
    {
        this.wrapper = wrapper;
        filler.Init(this);
    }
    
}
