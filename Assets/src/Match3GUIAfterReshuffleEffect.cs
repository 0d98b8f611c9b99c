/*
 * A queued action that plays a one-shot state on every gem after a reshuffle and then returns each
 * gem to its looping state. It starts itself on the first Update and hands the animation to a
 * Match3GUIGemsChangeState. It reports done once that inner action is done.
 */
using UnityEngine;
using System.Collections.Generic;
public class Match3GUIAfterReshuffleEffect : Match3IAction
{

    private Match3View gui;
    private Match3GUIGemsChangeState changeStateAction;
    private bool isDone = false;
    private bool started = false;

    public void OnStart()
    {
        gui = Match3View.Instance;
        started = true;

        CreateChangeStateAction();
    }

    private void CreateChangeStateAction()
    {
        var gems = gui.gameField.GetGems();
        var gemsInfo = new List<Match3GUIGemsChangeState.GUIGemNewState>();

        for(int i = 0; i < gems.Count; ++i)
        {
            var gem = gems[i];
            var gemLogic = gem.gemLogic;
            var gemInfo = new Match3GUIGemsChangeState.GUIGemNewState();
            gemInfo.Gem = gem;
            gemInfo.Delay = -1f;
            // States are picked by position, so each gem needs at least five states, and seven
            // when the toy branch below applies.
            gemInfo.OnceState = gem.states[4];
            gemInfo.LoopedState = gem.states[0];

            if (gemLogic.Type == "toy")
            {
                // Toys whose BlockCounter is zero or below use states[6] as their one-shot state
                // instead.
                if (gemLogic.BlockCounter <= 0)
                {
                    gemInfo.OnceState = gem.states[6];
                    gemInfo.LoopedState = gem.states[0];
                }
            }

            gemsInfo.Add(gemInfo);
        }



        changeStateAction = new Match3GUIGemsChangeState(gemsInfo);
    }

    public void Update()
    {
        if (!started)
        {
            OnStart();
        }

        changeStateAction.Update();
        if (changeStateAction.IsDone())
        {
            OnFinish();
        }
    }

    public bool IsDone()
    {
        return isDone;
    }

    public void OnFinish()
    {
        isDone = true;
    }

}
