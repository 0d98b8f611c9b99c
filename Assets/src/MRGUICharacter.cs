/*
 * Wraps a character's animated entity, caching its transform and the state names from
 * settings.weldanoStates. It also carries the onceState, loopedState and delay fields that
 * MRGUIChangeCharacterState reads and writes.
 */
using System.Collections.Generic;
using Velnezo.StandAloneGames;
using UnityEngine;

public class MRGUICharacter
{
    public string name;
    List<string> states;
    public CustomEntityComponent entity;
    public GameObject go;
    Transform cashedTransform;
    SwfWrapper wrapper;

    public string onceState = string.Empty;
    public string loopedState = string.Empty;
    /// <summary>
    /// -1 marks a character whose once state has not started yet.
    /// </summary>
    public float delay = -1f;

    public MRGUICharacter(CustomEntityComponent entity, string name, MRSettings settings)
    {
        this.entity = entity;
        this.wrapper = entity.wrapper;
        this.states = settings.weldanoStates;
        this.name = name;
        
        go = entity.gameObject;
        cashedTransform = go.transform;

        // Starts looping the first state at once. An empty list leaves the entity untouched and
        // logs an error.
        if(states.Count > 0)
        {
            SetState(0, WrapMode.Loop, false, true);
        }
        else
        {
            Debug.LogError("character states list is empty!");
        }
    }


    public void SetPosition(Vector3 position)
    {
		cashedTransform.localPosition = position;
    }

    public Vector3 GetPosition()
    {
        return cashedTransform.localPosition;
    }

    /// <summary>
    /// Toggles only the wrapper's visibility; the GameObject stays active.
    /// </summary>
    public void SetActive(bool flag)
    {
		wrapper.IsVisible = flag;
    }

    public void SetState(string stateName, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
    {
        entity.SetState(stateName, mode, isPlayFromRandomFrame, playSound);
    }

    /// <summary>
    /// The index refers to the shared weldanoStates list; an index outside it throws.
    /// </summary>
    public void SetState(int stateIndex, WrapMode mode, bool isPlayFromRandomFrame, bool playSound = true)
    {
        string state = states[stateIndex];
        entity.SetState(state, mode, isPlayFromRandomFrame, playSound);
    }

    public float GetCurrentLabelDuration()
    {
        return entity.GetCurrentLabelDuration();
    }
}
