/*
 * Before a reshuffle, plays state 6 once on every gem on the field and returns each to state 0
 * looping. It drives its own Match3GUIGemsChangeState directly from Update instead of queuing it.
 * When that finishes, it enqueues Match3LogicSwitchGemColors if the constructor flag was set, or
 * Match3LogicReshuffle otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3GUIPreReshuffleEffect : Match3IAction
{
	public Match3GUIPreReshuffleEffect(bool needsFieldSwitch)
	{
		this.switchGameField = needsFieldSwitch;
	}

	public void OnStart()
	{
		this.gameManager = Match3GameManager.Instance;
		this.gui = Match3View.Instance;
		// started is set here, so Update calls OnStart only once.
		this.started = true;
		this.CreateChangeStateAction();
	}

	private void CreateChangeStateAction()
	{
		List<Match3GemGUI> gems = this.gui.gameField.GetGems();
		List<Match3GUIGemsChangeState.GUIGemNewState> list = new List<Match3GUIGemsChangeState.GUIGemNewState>();
		for (int i = 0; i < gems.Count; i++)
		{
			Match3GemGUI gem = gems[i];
			Match3GUIGemsChangeState.GUIGemNewState guigemNewState = new Match3GUIGemsChangeState.GUIGemNewState();
			guigemNewState.Gem = gem;
			guigemNewState.Delay = -1f;
			// Every gem's states list needs at least seven entries.
			guigemNewState.OnceState = gem.states[6];
			guigemNewState.LoopedState = gem.states[0];
			list.Add(guigemNewState);
		}
		this.changeStateAction = new Match3GUIGemsChangeState(list);
	}

	public void Update()
	{
		if (!this.started)
		{
			this.OnStart();
		}
		// The nested action runs in the same frame it is created. That first call only starts each
		// gem's animation.
		this.changeStateAction.Update();
		if (this.changeStateAction.IsDone())
		{
			this.OnFinish();
		}
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void OnFinish()
	{
		this.isDone = true;
		// One of the two logic steps is queued, chosen by the flag passed in the constructor.
		if (this.switchGameField)
		{
			this.gameManager.EnqueueAction(new Match3LogicSwitchGemColors());
		}
		else
		{
			this.gameManager.EnqueueAction(new Match3LogicReshuffle());
		}
	}

	private Match3GameManager gameManager;

	private Match3View gui;

	private Match3GUIGemsChangeState changeStateAction;

	private bool isDone;

	private bool started;

	private bool switchGameField;
}
