/*
 * Snaps the visual gems onto the cells their logic gems occupy after a logic reshuffle, with no
 * animation. It does all of its work in a single Update. Unless the game manager is flagged as not
 * initialised, it then enqueues a Match3GUISwitchGemColors effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3GUIReshuffle : Match3IAction
{
	public void OnStart()
	{
		this.gameManager = Match3GameManager.Instance;
		this.logic = Match3Logic.Instance;
		this.gui = Match3View.Instance;
		this.started = true;
	}

	private void SwitchReshuffledGraphics()
	{
		Match3Settings settings = this.gui.settings;
		Match3GameFieldGUI gameField = this.gui.gameField;
		List<Match3CellLogic> cells = this.logic.gameField.GetCells();
		List<Match3CellGUI> guiCells = gameField.GetCells();
		for (int i = 0; i < cells.Count; i++)
		{
			Match3CellLogic match3CellLogic = cells[i];
			if (match3CellLogic.GetGem() != null)
			{
				Match3CellGUI match3CellGUI = guiCells[i];
				int id = match3CellLogic.GetGem().GetId();
				// Every GUI cell whose logic cell holds a gem must itself hold a GUI gem with a
				// logic reference.
				if (id != match3CellGUI.GetGem().gemLogic.GetId())
				{
					// The gem with the logic gem's id is moved into this cell and takes that logic
					// gem. Each cell is set on its own, so gems that swapped places are each
					// corrected when their new cell is visited.
					Match3GemGUI match3GemGUI = gameField.FindGem(id);
					match3GemGUI.gemLogic = match3CellLogic.GetGem();
					match3CellGUI.SetGem(match3GemGUI);
					Vector3 position = match3CellGUI.position + new Vector3(settings.gemOffset.x, settings.gemOffset.y, 0f);
					// The gem is placed at the cell position plus the gem offset, at the settings'
					// gem depth.
					position.z = settings.gemZ;
					match3GemGUI.SetPosition(position);
				}
			}
		}
	}

	public void Update()
	{
		if (!this.started)
		{
			this.OnStart();
		}
		this.OnFinish();
	}

	public bool IsDone()
	{
		return this.isDone;
	}

	public void OnFinish()
	{
		this.isDone = true;
		// isDone is set before the graphics switch. Both happen in the same call.
		this.SwitchReshuffledGraphics();
		if (!this.gameManager.notInited)
		{
			// The follow-up effect is queued only when the manager is initialised.
			this.gameManager.EnqueueEffect(new Match3GUISwitchGemColors(true));
		}
	}

	private Match3GameManager gameManager;

	private Match3Logic logic;

	private Match3View gui;

	private Match3GUIGemsChangeState changeStateAction;

	private bool isDone;

	private bool started;
}
