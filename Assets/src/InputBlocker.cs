/*
 * Acts as a global input lock shared by several callers. Each caller locks and unlocks under its
 * own Type, and input stays blocked until every type that locked has unlocked. While blocked, the
 * 2D collider is enabled and UI raycasting is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velnezo.StandAloneGames;
using UnityEngine;
using UnityEngine.UI;

public class InputBlocker : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D inputCollider;
    
    [SerializeField]
    private GraphicRaycaster graphicRaycaster;
    
    private bool isBlocked;
    private Type lockedContex;

    private readonly HashSet<Type> lockedContexSet = new HashSet<Type>();

    public static InputBlocker Instance { get; private set; }

    private void Awake()
    {
        // The most recently awakened instance becomes the static Instance.
        Instance = this;
    }

    public bool Blocked
    {
        get
        {
            return isBlocked;
        }
        private set
        {
            isBlocked = value;

            if (inputCollider != null)
            {
                inputCollider.enabled = value;
            }

            if (graphicRaycaster != null)
            {
                graphicRaycaster.enabled = !value;
            }
        }
    }

    public void SetBlockedState(bool state, Type context)
    {
        if (state)
        {
            Blocked = true;
            // Locking twice with the same type stores it once, so a single unlock from that type
            // releases it.
            lockedContexSet.Add(context);
            return;
        }
        
        // Unlocking with a type that never locked is ignored and cannot clear another caller's
        // lock.
        if(lockedContexSet.Contains(context) == false) return;
        
        lockedContexSet.Remove(context);

        // For example, A and B lock, then A unlocks and input stays blocked; B unlocks, the set is
        // empty and input is freed.
        if (lockedContexSet.Any() == false)
        {
            Blocked = false;
        }
    }
}
