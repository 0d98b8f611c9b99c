/*
 * Plays a one-shot animation state on a set of gems, waits for that label's duration, then
 * switches each gem to its looped state, or hides it and flags it as pooled when no looped state
 * is given. Entries are started on the first pass that sees them and removed as they finish, and
 * the action is done when none remain. While it runs, the first such action to start is published
 * in the static Instance, so callers can add gems to it or finish it at once.
 */
using System.Collections.Generic;
using UnityEngine;
public class MRGUIGemsChangeState : Match3IAction
{
    /// <summary>
    /// Set only by an action that starts while it is null, and cleared by that same action in
    /// OnFinish.
    /// </summary>
    public static MRGUIGemsChangeState Instance;
    bool isDone;
    List<GUIGemNewState> gems;
    bool started;
    public class GUIGemNewState
    {
        public MRGUIGem Gem { get; set; }
        public string OnceState { get; set; }
        public string LoopedState { get; set; }
        public float Delay { get; set; }
        public string Text { get; set; }
    }

    public MRGUIGemsChangeState(List<GUIGemNewState> gems)
    {
        this.gems = gems;
    }
    public static List<GUIGemNewState> GenerateStateList(List<MRGUIGem> gemObjs, int onceState, int loopedState)
    {
        var list = new List<GUIGemNewState>();
        for (int i = 0; i < gemObjs.Count; i++)
        {
            var gemItem = new GUIGemNewState();
            var gem = gemObjs[i];
            gemItem.Gem = gem;
            gemItem.OnceState = gem.states[onceState];
            gemItem.LoopedState = gem.states[loopedState];
            // A delay of -1 marks an entry as not yet started; Update starts it on its next pass.
            gemItem.Delay = -1;
            list.Add(gemItem);
        }
        return list;
    }
    public void OnStart()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    int FindIndex(GUIGemNewState newGem)
    {
        var id = newGem.Gem.GetId();
        for (int i = 0; i < gems.Count; i++)
        {
            if (gems[i].Gem.GetId() == id)
                return i;
        }
        return -1;
    }
    public void AddGems(List<GUIGemNewState> addGems)
    {
        for (int i = 0; i < addGems.Count; i++)
        {
            var g = addGems[i];

            var ind = FindIndex(g);
            // Entries match by gem id, so a gem already in the list has its entry replaced; an
            // entry from GenerateStateList carries delay -1 and so plays its once state again.
            if (ind != -1)
            {
                gems[ind] = g;
            }
            else
            {
                gems.Add(g);
            }
        }
    }
    void SetState(int ind, string state, WrapMode mode)
    {
        gems[ind].Gem.SetState(state, mode, false);
    }
    void OnFirstUpdate(int ind)
    {
        var g = gems[ind];
        SetState(ind, g.OnceState, WrapMode.Once);
        if (g.Text != string.Empty)
        {
            gems[ind].Gem.SetText(g.Text);
        }
        // The wait becomes the length of the label just started.
        g.Delay = gems.Count > 0 ? g.Gem.GetCurrentLabelDuration() : 0;
    }
    public void Update()
    {
        if (!started)
        {
            OnStart();
            started = true;
            // The first update only registers the instance; entries are processed from the next
            // frame on.
            return;
        }
        // Iterating backward lets RemoveAt drop finished entries without shifting ones not yet
        // visited.
        for (int i = gems.Count - 1; i >= 0; i--)
        {
            var g = gems[i];
            if (g.Delay == -1)
            {
                OnFirstUpdate(i);
            }
            else
            {
                var gem = gems[i];
                gem.Delay -= Time.deltaTime;
                if (gem.Delay <= 0)
                {
                    // An empty looped state means the gem is hidden and flagged as pooled; it is
                    // not handed to the field's pool here.
                    if (g.LoopedState != string.Empty)
                    {
                        SetState(i, g.LoopedState, WrapMode.Loop);
                    }
                    else
                    {
                        g.Gem.go.SetActive(false);
                        g.Gem.pooled = true;
                    }
                    gems.RemoveAt(i);
                }
            }
        }
        if (gems.Count < 1)
        {
            OnFinish();
        }
    }
    public void ImmediateFinish()
    {
        // Applies each entry's final state at once, including entries that never started their
        // once state.
        for (int i = gems.Count - 1; i >= 0; i--)
        {
            var g = gems[i];
            if (g.LoopedState != string.Empty)
            {
                SetState(i, g.LoopedState, WrapMode.Loop);
            }
            else
            {
                g.Gem.go.SetActive(false);
                g.Gem.pooled = true;
            }
            gems.RemoveAt(i);
        }
        OnFinish();
    }
    public bool IsDone()
    {
        return isDone;
    }
    public void OnFinish()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        isDone = true;
    }
}
