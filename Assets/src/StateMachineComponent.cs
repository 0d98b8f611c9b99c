/*
 * Connects a StateMachine to this GameObject: Init builds it from a filler and the sibling
 * SwfWrapper, mirrors its state changes and passes its actions on to the EntityComponent, and card
 * notifications replay named states.
 */
using System;
using UnityEngine;

public class StateMachineComponent : MonoBehaviour
{
    public event Action<String> OnStateChanged;

    public StateMachine machine;
    public String currentState;

    /// <summary>
    /// When true, card success and fail notifications leave the machine's state alone.
    /// </summary>
    public bool skipFinalAnimation = false;

    public void Init(IFiller filler)
    {
        var swfWrapper = GetComponent<SwfWrapper>();

        machine = new StateMachine(this);
        machine.Init(filler, swfWrapper);
        machine.OnAction += OnAction;
        machine.OnStateChanged += (state) =>
        {
            // Stored before the event is raised, so listeners can read the new state here.
            currentState = state;

            if (OnStateChanged != null)
                OnStateChanged(state);
        };

        NotificationCenter.Instance.AddObserver(this, OnCardSuccess, NotificationName.ON_CARD_SUCCESS);
        NotificationCenter.Instance.AddObserver(this, OnCardFail, NotificationName.ON_CARD_FAIL);
    }

    void OnCardFail(Notification obj)
    {
        if (skipFinalAnimation)
            return;

        this.Play("onCardFail");
    }

    void OnCardSuccess(Notification obj)
    {
        if (skipFinalAnimation)
            return;

        this.Play("onCardSuccess");
    }

    void OnAction(String actionName, WrapMode wrapMode)
    {
        // Passes the action with its wrap mode unchanged.
        GetComponent<EntityComponent>().PlayAction(actionName, wrapMode);
    }


    public void Play(String stateAction = "idle")
    {
        machine.Play(stateAction);
    }
}
