/*
 * Builds the logical board from the scenario's row and column counts: a row-major list of cells
 * linked to their orthogonal neighbours, then one random-valued gem per cell. Cells come first
 * because neighbour linking and gem placement both index into the cell list. Ids come from running
 * counters, and GenerateGem also serves later refills by appending to the same gem list.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * MRGameFieldLogic
 * Contains quantity of rows, columns and also array of cells objects
 */
public class MRGameFieldLogic {

	private MRSettings settings;
	private int cols;
	private int rows;
	private int gemCounter;
	private int cellCounter;
	private MRLogic logic;
	private List<MRLogicCell> cells;
	private List<MRLogicGem> gems;

	public MRGameFieldLogic(MRLogic logic) {
		this.logic = logic;
		settings = logic.Settings;

		cols = settings.scenarioSettings.cols;
		rows = settings.scenarioSettings.rows;
		
		Generate();
	}

	public void Generate() {
		GenerateCells();
		GenerateGems();
	}

	public int Cols() {
		return cols;
	}

	public int Rows() {
		return rows;
	}
	
	// Generates array with all Cells on Logic Game Field
	private void GenerateCells() {
		cells = new List<MRLogicCell>();

		for (int row = 0; row < rows; row++) {
			for (int col = 0; col < cols; col++) {
				MRLogicCell newCell = new MRLogicCell();
				newCell.SetId(cellCounter);
				newCell.SetRow(row);
				newCell.SetCol(col);
				newCell.SetValue(0);
				cells.Add(newCell);
				cellCounter++;
			}
		}
		SetUpNeighbourhood();
	}

	/// <summary>
	/// Takes row first, then column. The index is row * cols + col, so with 6 columns, row 2 and
	/// column 3 give 15. Any position off the board yields -100.
	/// </summary>
	public int GetIndexByColRow(int row, int col) {
		if (col < 0 || row < 0 || col > cols - 1 || row > rows - 1) {
			return -100;
		}
		return row * cols + col;
	}

	private MRLogicCell GetCellByColRow(int row, int col) {
		int index = GetIndexByColRow(row, col);
		return (index < 0) ? null : cells[index];
	}

	/// <summary>
	/// Edge cells get null for missing sides, because GetCellByColRow turns the -100 index into
	/// null.
	/// </summary>
	private void SetUpNeighbourhood() {
		for (int i = 0; i < cells.Count; i++) {
			MRLogicCell cell = cells[i];
			int row = cell.GetRow();
			int col = cell.GetCol();
			cell.SetTopNeighbour(GetCellByColRow(row - 1, col));
			cell.SetBottomNeighbour(GetCellByColRow(row + 1, col));
			cell.SetLeftNeighbour(GetCellByColRow(row, col - 1));
			cell.SetRightNeighbour(GetCellByColRow(row, col + 1));
		}
	}

	public MRLogicGem GenerateGem() {
		MRLogicGem newGem = new MRLogicGem();

		List<int> values = GenerateRandomGemValue();
		newGem.Value = values[0];
		newGem.Color = values[1];
		newGem.SetId(gemCounter);
		gems.Add(newGem);
		gemCounter++;
		return newGem;
	}
	
	private void GenerateGems() {
		gems = new List<MRLogicGem>();

		for (int row = 0; row < rows; row++) {
			for (int col = 0; col < cols; col++) {
				MRLogicGem gem = GenerateGem();
				// gemCounter - 1 is the id just assigned, which matches the current cell's index,
				// so each gem and its cell are linked both ways.
				gem.Cell = cells[gemCounter - 1];
				cells[gemCounter - 1].SetGem(gem);
			}
		}
	}

	/// <summary>
	/// The value is 1 to fieldMaxNum from the session, and the color is always 0.
	/// </summary>
	private List<int> GenerateRandomGemValue() {
		List<int> vals = new List<int>();
		int val = logic.GetRandomIndex();
		vals.Add(val);
		vals.Add(0);
		return vals;
	}

	public List<MRLogicCell> GetCells() {
		return cells;
	}
	
	public List<MRLogicGem> GetGems() {
		return gems;
	}
}
