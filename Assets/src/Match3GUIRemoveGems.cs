/*
 * Animates the gems in the matched input cells. A normal gem plays its state 5 once and is then
 * hidden, optionally showing its score as text. A toy with a remaining block counter plays state 3
 * and goes back to state 0 with a sound. A toy whose counter has reached zero is given the toy
 * states, which plays sounds and unlocks character states. When the animation ends, every non-toy
 * gem whose counter is zero or below goes back to the pool and its cell is cleared. The stored
 * input is then reset, and Match3LogicFillCells is enqueued. inputCells and scores are parallel
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3GUIRemoveGems : Match3IAction
{
	public Match3GUIRemoveGems(List<Match3CellLogic> inputCells, List<int> scores)
	{
		this.gameManager = Match3GameManager.Instance;
		this.gui = Match3View.Instance;
		this.inputCells = inputCells;
		this.scores = scores;
	}

	public void OnStart()
	{
		this.CreateChangeStateAction();
		// Connection graphics are cleared as soon as the removal starts.
		Match3ProcessInput.CleanUpConnections();
	}

	private void CreateChangeStateAction()
	{
		List<Match3CellGUI> cells = this.gui.gameField.GetCells();
		List<Match3GUIGemsChangeState.GUIGemNewState> list = new List<Match3GUIGemsChangeState.GUIGemNewState>();
		for (int i = 0; i < this.inputCells.Count; i++)
		{
			int id = this.inputCells[i].GetId();
			// The logic cell id is used directly as an index into the GUI cell list, and the cell
			// must hold a gem.
			Match3CellGUI match3CellGUI = cells[id];
			Match3GemGUI gem = match3CellGUI.GetGem();
			Match3GemLogic gemLogic = gem.gemLogic;
			Match3GUIGemsChangeState.GUIGemNewState guigemNewState = new Match3GUIGemsChangeState.GUIGemNewState();
			guigemNewState.Gem = gem;
			guigemNewState.Delay = -1f;
			guigemNewState.OnceState = gem.states[5];
			guigemNewState.LoopedState = string.Empty;
			// An empty scores list means no text at all. Otherwise it must be as long as
			// inputCells, and a score of 0 shows nothing. For scores [10, 0], only the first gem
			// shows "10".
			if (this.scores.Count > 0 && this.scores[i] > 0)
			{
				guigemNewState.Text = this.scores[i].ToString();
			}
			if ("toy" == gemLogic.Type)
			{
				if (gemLogic.BlockCounter > 0)
				{
					// A toy whose counter is still above zero stays in its cell. It plays its hit
					// state once and returns to its idle loop.
					guigemNewState.OnceState = gem.states[3];
					guigemNewState.LoopedState = gem.states[0];
					if ("toy" == gem.gemLogic.Type)
					{
						this.gameManager.soundPlayer.Play(Match3Settings.Sounds.BoxNumberChanged.ToString(), false, 0f, false);
					}
				}
				else if (gem.states != this.gameManager.settings.toyStates)
				{
					gem.states = this.gameManager.settings.toyStates;
					guigemNewState.LoopedState = gem.states[0];
					this.gameManager.soundPlayer.Play(Match3Settings.Sounds.BoxExplosion.ToString(), false, 0f, false);
					this.gameManager.soundPlayer.Play(Match3Settings.Sounds.ToyIdleGlow.ToString(), false, 0f, false);
					this.gui.SetCharactersUnlockStates();
				}
			}
			list.Add(guigemNewState);
		}
		this.changeStateAction = new Match3GUIGemsChangeState(list);
	}

	public void Update()
	{
		if (!this.started)
		{
			this.OnStart();
			this.started = true;
			// The first Update only sets the animation up. Its own first frame runs on the next
			// Update.
			return;
		}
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
		List<Match3CellGUI> cells = this.gui.gameField.GetCells();
		Match3GameFieldGUI gameField = this.gui.gameField;
		for (int i = 0; i < this.inputCells.Count; i++)
		{
			int id = this.inputCells[i].GetId();
			Match3CellGUI match3CellGUI = cells[id];
			Match3GemGUI gem = match3CellGUI.GetGem();
			// Toys and gems with a block counter above zero stay in their cells.
			if (gem.gemLogic.BlockCounter <= 0 && "toy" != gem.gemLogic.Type)
			{
				gameField.PoolGem(gem);
				match3CellGUI.SetGem(null);
			}
		}
		// The stored input is replaced with a fresh list, so the next move starts empty.
		Match3ProcessInput.storedInput = new List<Match3CellLogic>();
		if (this.gameManager.currentLevelCompleted)
		{
			this.gui.SetCharactersSuccessStates();
		}
		this.gameManager.EnqueueAction(new Match3LogicFillCells());
		this.isDone = true;
	}

	private Match3GameManager gameManager;

	private Match3View gui;

	private List<Match3CellLogic> inputCells;

	private Match3GUIGemsChangeState changeStateAction;

	private List<int> scores;

	private bool isDone;

	private bool started;
}
