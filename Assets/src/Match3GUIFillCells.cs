/*
 * Brings the visual field in line with the logic field after a refill. On the first Update it
 * walks the logic cells. Each filled cell whose GUI gem is missing or has a different id gets a
 * gem: one found by id on the field, or a new one spawned above its column. The gem is then
 * flagged to move into that cell. Each later Update moves every flagged gem one step. Once none is
 * still moving, the action finishes and enqueues Match3LogicFillCells.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match3GUIFillCells : Match3IAction
{
	/// <summary>
	/// Looks up the GUI gem by the logic gem's id. An existing gem slides from where it stands now.
	/// If none exists, one is taken from the pool (or made) and placed above the column before
	/// sliding.
	/// </summary>
	private void SetGemById(Match3CellLogic logicCell, Match3CellGUI guiCell)
	{
		this.gui = Match3View.Instance;
		Match3GameFieldGUI gameField = this.gui.gameField;
		Match3GemLogic gem = logicCell.GetGem();
		int id = gem.GetId();
		Match3GemGUI match3GemGUI = gameField.FindGem(id);
		Match3Settings settings = this.gui.settings;
		if (match3GemGUI == null)
		{
			// Values above 100 are shifted down by 100 to index gemNames, so 103 uses index 3. A
			// value of exactly 100 stays 100.
			int gemNameIndex = (gem.Value <= 100) ? gem.Value : (gem.Value - 100);
			string name = settings.gemNames[gemNameIndex];
			match3GemGUI = gameField.GetGem(name, 0);
			match3GemGUI.SetId(logicCell.GetGem().GetId());
			match3GemGUI.gemLogic = gem;
			if (gem.Color == -1)
			{
				match3GemGUI.color = "any";
			}
			else
			{
				match3GemGUI.color = this.gui.settings.gemColors[gem.Color];
			}
			match3GemGUI.go.SetActive(true);
			int col = logicCell.GetCol();
			// GenerateCells builds cells from the top row down, so index col is the top cell of
			// that column.
			Match3CellGUI match3CellGUI = gameField.GetCells()[col];
			// The new gem starts one cell height above the top cell. For a top cell at y 2,
			// cellHeight 1 and gem offset 0, it spawns at y 3.
			Vector3 b = match3CellGUI.position + new Vector3(settings.gemOffset.x, settings.gemOffset.y + gameField.cellHeight, 0f);
			ObjectWithStates objectSettings = this.gameManager.levelFactory.GetObjectSettings(name, 0);
			match3GemGUI.customEntity.SetNewObjectWithStates(objectSettings);
			match3GemGUI.SetState(match3GemGUI.states[0], WrapMode.Loop, true, true);
			match3GemGUI.SetPosition(b);
			gameField.GetGems().Add(match3GemGUI);
		}
		// The gem's current position is recorded as the start. A gem already on the field
		// therefore slides from its old cell, not from above the column.
		match3GemGUI.StartMovePosition = match3GemGUI.GetPosition();
		Vector3 finishMovePosition = guiCell.GetPosition() + new Vector3(settings.gemOffset.x, settings.gemOffset.y, 0f);
		// The target z is forced to 0.
		finishMovePosition.z = 0f;
		match3GemGUI.FinishMovePosition = finishMovePosition;
		match3GemGUI.NeedsMove = true;
		guiCell.SetGem(match3GemGUI);
	}

	public void OnStart()
	{
		this.gameManager = Match3GameManager.Instance;
		this.logic = Match3Logic.Instance;
		this.gui = Match3View.Instance;
		this.gemsGui = this.gui.gameField.GetGems();
		this.gameManager.soundPlayer.Play(Match3Settings.Sounds.RefillEmptyCells.ToString(), false, 0f, false);
		List<Match3CellLogic> cells = this.logic.gameField.GetCells();
		List<Match3CellGUI> guiCells = this.gui.gameField.GetCells();
		for (int i = 0; i < cells.Count; i++)
		{
			Match3CellLogic match3CellLogic = cells[i];
			if (match3CellLogic.GetGem() != null)
			{
				Match3CellGUI match3CellGUI = guiCells[i];
				// A GUI cell is refreshed when it has no gem, when its gem has no logic reference,
				// or when its gem's logic id differs from the logic cell's gem.
				if (match3CellGUI.GetGem() == null || match3CellGUI.GetGem().gemLogic == null || match3CellLogic.GetGem().GetId() != match3CellGUI.GetGem().gemLogic.GetId())
				{
					this.SetGemById(match3CellLogic, match3CellGUI);
				}
			}
		}
	}

	public void Update()
	{
		if (!this.started)
		{
			this.OnStart();
			this.started = true;
		}
		bool gemsStillMoving = false;
		// gemsGui is the field's live gem list, so gems added by SetGemById are moved too.
		for (int i = 0; i < this.gemsGui.Count; i++)
		{
			Match3GemGUI match3GemGUI = this.gemsGui[i];
			if (match3GemGUI.NeedsMove)
			{
				match3GemGUI.Move();
				if (match3GemGUI.NeedsMove)
				{
					gemsStillMoving = true;
				}
			}
		}
		// If no gem needed to move, this finishes on the very first Update.
		if (!gemsStillMoving)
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
		// Finishing hands control back to the logic-side fill, which is queued again.
		this.gameManager.EnqueueAction(new Match3LogicFillCells());
	}

	private Match3GameManager gameManager;

	private Match3Logic logic;

	private Match3View gui;

	private List<Match3GemGUI> gemsGui;

	private bool isDone;

	private bool started;
}
