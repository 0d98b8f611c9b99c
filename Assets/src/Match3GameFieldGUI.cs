/*
 * Builds and owns the visual grid for the logic field. Init reads the settings and measures one
 * temporary cell to learn the cell size. It then places the field's lower-left corner so the grid
 * is centred plus an offset. Finally it generates GUI cells row by row from the top, and one GUI
 * gem per cell. Cell and gem lists follow the logic lists' order, so a logic cell's index is also
 * its GUI cell's index. Gems removed from play move to a pool. GetGem reuses pooled gems before
 * creating new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3GameFieldGUI : MonoBehaviour
{
	public Match3GameFieldGUI()
	{
	}

	/// <summary>
	/// The order matters. Settings, logic and view must be set before InitStartValues measures the
	/// cell. Generate needs the gameFieldStart that InitStartValues computes.
	/// </summary>
	public void Init()
	{
		this.gameManager = Match3GameManager.Instance;
		this.settings = this.gameManager.settings;
		this.logic = this.gameManager.logic;
		this.gui = Match3View.Instance;
		this.scale = this.settings.gameFieldScale;
		this.cols = this.settings.cols;
		this.rows = this.settings.rows;
		this.InitStartValues();
		this.Generate();
	}

	public void Generate()
	{
		this.GenerateCells();
		this.GenerateGems();
	}

	/// <summary>
	/// The gem is hidden, loses its logic reference and leaves the live list, so FindGem no longer
	/// sees it. Any cell still holding it is not changed here.
	/// </summary>
	public void PoolGem(Match3GemGUI gem)
	{
		this.pooledGems.Add(gem);
		gem.go.SetActive(false);
		gem.gemLogic = null;
		this.gems.Remove(gem);
	}

	/// <summary>
	/// A pooled gem is reused by giving it the settings for the named object and renaming its game
	/// object. When the pool is empty, GenerateSingleGem builds one from a new logic gem and
	/// ignores id and index. FillCells applies the settings after this returns.
	/// </summary>
	public Match3GemGUI GetGem(string id, int index = 0)
	{
		ObjectWithStates objectSettings = this.gui.levelFactory.GetObjectSettings(id, index);
		if (this.pooledGems.Count > 0)
		{
			// The first pooled gem is reused, in the order gems were pooled.
			Match3GemGUI match3GemGUI = this.pooledGems[0];
			this.pooledGems.RemoveAt(0);
			match3GemGUI.customEntity.SetNewObjectWithStates(objectSettings);
			match3GemGUI.go.name = id;
			return match3GemGUI;
		}
		return this.GenerateSingleGem();
	}

	private void InitStartValues()
	{
		// This cell exists only to be measured at the field's scale, and is destroyed straight
		// after.
		CustomEntityComponent customEntityComponent = this.gui.GenerateObject(this.settings.cellPrefixs, 0);
		customEntityComponent.SetState(this.settings.cellDefaultState, WrapMode.Loop, false, true, true);
		customEntityComponent.transform.localScale = new Vector3(this.scale, this.scale, this.scale);
		GameObject gameObject = customEntityComponent.gameObject;
		this.cellWidth = Match3GameManager.Instance.GetWidth(gameObject);
		this.cellHeight = Match3GameManager.Instance.GetHeight(gameObject);
		UnityEngine.Object.Destroy(gameObject);
		float cellStepX = this.cellWidth + this.settings.cellOffset.x;
		float cellStepY = this.cellHeight + this.settings.cellOffset.y;
		float fieldWidth = this.cols * cellStepX;
		float fieldHeight = this.rows * cellStepY;
		// The step is the cell size plus the spacing, and the field is centred on the origin. For
		// 8 columns, width 1 and spacing 0.1, the step is 1.1, the width 8.8, and the start x is
		// -4.4 plus the field offset.
		this.gameFieldStart = new Vector3(-fieldWidth / 2f + this.settings.gameFieldOffset.x, -fieldHeight / 2f + this.settings.gameFieldOffset.y, this.settings.cellZ);
	}

	private void GenerateCells()
	{
		this.cells = new List<Match3CellGUI>();
		this.cellsObject = new GameObject();
		this.cellsObject.name = "cells";
		this.cellsObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.cellsObject.transform.parent = base.transform;
		Transform parent = this.cellsObject.transform;
		List<Match3CellLogic> cells = this.logic.gameField.GetCells();
		// Starts at the centre of the top row. With 8 rows, height 1, spacing 0.1 and a start y of
		// -4.4, it begins at -4.4 + 0.5 + 1.1 × 7 = 3.8 and ends at -3.9.
		float cellY = this.gameFieldStart.y + this.cellHeight / 2f + (this.cellHeight + this.settings.cellOffset.y) * (this.rows - 1);
		for (int i = 0; i < this.rows; i++)
		{
			float cellX = this.gameFieldStart.x + this.cellWidth / 2f;
			for (int j = 0; j < this.cols; j++)
			{
				Match3CellGUI match3CellGUI = new Match3CellGUI();
				// cellCounter walks the logic cells in order, so each GUI cell takes the id of the
				// logic cell at the same index.
				match3CellGUI.SetId(cells[this.cellCounter].GetId());
				CustomEntityComponent customEntity = this.gui.GenerateObject(this.settings.cellPrefixs, 0);
				customEntity.SetState(this.settings.cellDefaultState, WrapMode.Loop, false, true, true);
				match3CellGUI.SetCustomEntity(customEntity);
				match3CellGUI.SetPosition(new Vector3(cellX, cellY, this.gameFieldStart.z));
				match3CellGUI.SetScale(new Vector3(this.scale, this.scale, this.scale));
				this.cells.Add(match3CellGUI);
				cellX += this.cellWidth + this.settings.cellOffset.x;
				match3CellGUI.go.transform.parent = parent;
				match3CellGUI.go.name = "cell_" + match3CellGUI.GetId();
				// The counter is never reset, so calling Generate a second time reads past the
				// first grid's logic cells.
				this.cellCounter++;
			}
			// Rows move downward, so row 0 is the top of the field.
			cellY -= this.cellHeight + this.settings.cellOffset.y;
		}
	}

	private void GenerateGems()
	{
		List<Match3GemLogic> gems = this.logic.gameField.GetGems();
		this.gemsObject = new GameObject();
		this.gemsObject.name = "gems";
		this.gemsObject.transform.localPosition = new Vector3(0f, 0f, this.settings.gemZ);
		this.gemsObject.transform.parent = base.transform;
		Transform parent = this.gemsObject.transform;
		this.gems = new List<Match3GemGUI>();
		for (int i = 0; i < this.rows; i++)
		{
			for (int j = 0; j < this.cols; j++)
			{
				// gemCounter indexes the logic gems in step with the cells. The logic gem list
				// needs at least rows × cols entries, in cell order.
				Match3GemLogic gemLogic = gems[this.gemCounter];
				Match3GemGUI match3GemGUI = new Match3GemGUI();
				CustomEntityComponent customEntity;
				string color;
				// -1 is shown as the colour name "any".
				if (gemLogic.Color == -1)
				{
					color = "any";
				}
				else
				{
					color = this.settings.gemColors[gemLogic.Color];
				}
				match3GemGUI.states = this.settings.defaultStates;
				// A toy uses the toy prefab for its colour and the boxed state set, so its colour
				// must be a valid index. Every other gem uses the prefab named by its value.
				if (gemLogic.IsBonus)
				{
					if ("toy" == gemLogic.Type)
					{
						customEntity = this.gui.GenerateObject(this.settings.toysByColor[gemLogic.Color], 0);
						match3GemGUI.states = this.settings.toyBoxedStates;
					}
					else
					{
						customEntity = this.gui.GenerateObject(this.settings.gemNames[gemLogic.Value], 0);
					}
				}
				else
				{
					customEntity = this.gui.GenerateObject(this.settings.gemNames[gemLogic.Value], 0);
				}
				match3GemGUI.color = color;
				match3GemGUI.gemLogic = gemLogic;
				match3GemGUI.SetCustomEntity(customEntity);
				match3GemGUI.SetState(match3GemGUI.states[0], WrapMode.Loop, true, true);
				match3GemGUI.SetId(gems[this.gemCounter].GetId());
				Vector3 position = this.cells[this.gemCounter].position;
				position.x += this.settings.gemOffset.x;
				position.y += this.settings.gemOffset.y;
				position.z = this.settings.gemZ;
				match3GemGUI.SetPosition(position);
				match3GemGUI.SetScale(new Vector3(this.scale, this.scale, this.scale));
				match3GemGUI.go.transform.parent = parent;
				this.gems.Add(match3GemGUI);
				// Each cell is given its starting gem, which is placed at the cell position plus
				// the gem offset.
				this.cells[this.gemCounter].SetGem(match3GemGUI);
				this.gemCounter++;
			}
		}
	}

	/// <summary>
	/// Makes a fresh logic gem and a visual gem for it, adds them to the live list, and returns the
	/// gem without setting its position. The id is read from the logic gem list at the running
	/// gemCounter, which carries on from rows × cols after GenerateGems.
	/// </summary>
	public Match3GemGUI GenerateSingleGem()
	{
		List<Match3GemLogic> gems = this.logic.gameField.GetGems();
		Match3GemLogic match3GemLogic = this.logic.gameField.GenerateGem();
		string color;
		if (match3GemLogic.Color == -1)
		{
			color = "any";
		}
		else
		{
			color = this.settings.gemColors[match3GemLogic.Color];
		}
		Match3GemGUI match3GemGUI = new Match3GemGUI();
		match3GemGUI.states = this.settings.defaultStates;
		CustomEntityComponent customEntityComponent = this.gui.GenerateObject(this.settings.gemNames[match3GemLogic.Value], 0);
		ObjectWithStates objectSettings = this.gui.levelFactory.GetObjectSettings(this.settings.gemNames[match3GemLogic.Value], 0);
		customEntityComponent.SetNewObjectWithStates(objectSettings);
		match3GemGUI.color = color;
		match3GemGUI.gemLogic = match3GemLogic;
		match3GemGUI.SetCustomEntity(customEntityComponent);
		match3GemGUI.SetState(match3GemGUI.states[0], WrapMode.Loop, true, true);
		match3GemGUI.SetId(gems[this.gemCounter].GetId());
		match3GemGUI.SetScale(new Vector3(this.scale, this.scale, this.scale));
		match3GemGUI.go.transform.parent = this.gemsObject.transform;
		this.gems.Add(match3GemGUI);
		this.gemCounter++;
		return match3GemGUI;
	}

	public List<Match3CellGUI> GetCells()
	{
		return this.cells;
	}

	public List<Match3GemGUI> GetGems()
	{
		return this.gems;
	}

	/// <summary>
	/// Searches only the live list, not the pool. Returns the first gem with a matching id, or
	/// null.
	/// </summary>
	public Match3GemGUI FindGem(int id)
	{
		foreach (Match3GemGUI match3GemGUI in this.gems)
		{
			if (match3GemGUI.GetId() == id)
			{
				return match3GemGUI;
			}
		}
		return null;
	}

	/// <summary>
	/// In the editor, draws a yellow wire sphere around each cell in the stored input, using each
	/// logic cell's id as an index into the cell list.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (Match3ProcessInput.storedInput != null && Match3ProcessInput.storedInput.Count > 0)
		{
			for (int i = 0; i < Match3ProcessInput.storedInput.Count; i++)
			{
				int id = Match3ProcessInput.storedInput[i].GetId();
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere(this.cells[id].position, this.settings.gemCollisionRadius);
			}
		}
	}

	/// <summary>
	/// Destroying the two container objects also removes every cell and gem parented under them.
	/// </summary>
	public void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.cellsObject);
		UnityEngine.Object.Destroy(this.gemsObject);
	}

	/// <summary>
	/// Holds pooled gems: inactive, with no logic gem and not in the live list.
	/// </summary>
	private List<Match3GemGUI> pooledGems = new List<Match3GemGUI>();

	private Match3Settings settings;

	private Match3GameManager gameManager;

	private Match3Logic logic;

	private Match3View gui;

	private int cols;

	private int rows;

	private int gemCounter;

	private int cellCounter;

	private List<Match3CellGUI> cells;

	private List<Match3GemGUI> gems;

	public float cellWidth;

	public float cellHeight;

	private Vector3 gameFieldStart;

	public float scale;

	private GameObject cellsObject;

	private GameObject gemsObject;
}
