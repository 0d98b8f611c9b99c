/*
 * Stores one board cell's position, id, value and current gem, plus links to its neighbours. The
 * four orthogonal links are set from outside. The four diagonal links are derived lazily by going
 * through the top or bottom neighbour and then left or right, so they only work after those
 * orthogonal links exist. The list helpers expose the neighbourhood in a fixed clockwise order.
 */
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine;

/*
 * Cell logic object contain all logic of game cells
 * and contains links to neighbour cells
 */
public class MRLogicCell {
	
	private int id;
	private int value;
	private MRLogicGem gem;
	private int col;
	private int row;

	private MRLogicCell topNeighb;
	private MRLogicCell bottomNeighb;
	private MRLogicCell leftNeighb;
	private MRLogicCell rightNeighb;
	private MRLogicCell topLeftNeighb;
	private MRLogicCell topRightNeighb;
	private MRLogicCell bottomLeftNeighb;
	private MRLogicCell bottomRightNeighb;
	
	public MRLogicCell() {
	}
	
	/*
	 * Accessors
	 */
	public int GetId() {
		return id;
	}

	public void SetId(int newId) {
		id = newId;
	}
	
	public int GetValue() {
		return value;
	}
	
	public void SetValue(int newValue) {
		value = newValue;
	}

	public int GetCol() {
		return col;
	}
	
	public void SetCol(int newCol) {
		col = newCol;
	}

	public int GetRow() {
		return row;
	}
	
	public void SetRow(int newRow) {
		row = newRow;
	}
	
	public MRLogicGem GetGem() {
		return gem;
	}
	
	public void SetGem(MRLogicGem newGem) {
		gem = newGem;
	}

	/*
	 * Neighbourhood stuff
	 */
	// check that cell is near this one
	public bool IsNeighbour(MRLogicCell cell) {
		// Compares grid distance only, so it is true for the eight surrounding cells and also for
		// the cell itself. It does not use the stored links.
		int colAbs = Mathf.Abs(col - cell.GetCol());
		int rowAbs = Mathf.Abs(row - cell.GetRow());
		
		return colAbs < 2 && rowAbs < 2;
	}
	
	public MRLogicCell GetTopNeighbour() {
		return topNeighb;
	}
	
	public void SetTopNeighbour(MRLogicCell top) {
		topNeighb = top;
	}
	
	public MRLogicCell GetBottomNeighbour() {
		return bottomNeighb;
	}
	
	public void SetBottomNeighbour(MRLogicCell bottom) {
		bottomNeighb = bottom;
	}

	public MRLogicCell GetLeftNeighbour() {
		return leftNeighb;
	}
	
	public void SetLeftNeighbour(MRLogicCell left) {
		leftNeighb = left;
	}
	
	public MRLogicCell GetRightNeighbour() {
		return rightNeighb;
	}
	
	public void SetRightNeighbour(MRLogicCell right) {
		rightNeighb = right;
	}
	
	public MRLogicCell GetTopLeftNeighbour() {
		// The result is cached on first success. At a top or left edge the lookup yields null and
		// is repeated on every call.
		if (topLeftNeighb == null && topNeighb != null) {
			topLeftNeighb = topNeighb.GetLeftNeighbour();
		}
		return topLeftNeighb;
	}
	
	public MRLogicCell GetTopRightNeighbour() {
		if (topRightNeighb == null && topNeighb != null) {
			topRightNeighb = topNeighb.GetRightNeighbour();
		}
		return topRightNeighb;
	}
	
	public MRLogicCell GetBottomLeftNeighbour() {
		if (bottomLeftNeighb == null && bottomNeighb != null) {
			bottomLeftNeighb = bottomNeighb.GetLeftNeighbour();
		}
		return bottomLeftNeighb;
	}
	
	public MRLogicCell GetBottomRightNeighbour() {
		if (bottomRightNeighb == null && bottomNeighb != null) {
			bottomRightNeighb = bottomNeighb.GetRightNeighbour();
		}
		return bottomRightNeighb;
	}
	
	public List<MRLogicCell> GetAllNeighbours() {
		// Order is clockwise, starting at the top. Entries are null where the cell sits on an
		// edge, so callers must skip nulls.
		return new List<MRLogicCell> {
			GetTopNeighbour(),
			GetTopRightNeighbour(),
			GetRightNeighbour(),
			GetBottomRightNeighbour(),
			GetBottomNeighbour(),
			GetBottomLeftNeighbour(),
			GetLeftNeighbour(),
			GetTopLeftNeighbour()
		};
	}
	
	public List<MRLogicCell> GetDiagonalNeighbours() {
		// Only the four corner directions, clockwise from top right. The first tutorial step
		// searches only this set.
		return new List<MRLogicCell> {
			GetTopRightNeighbour(),
			GetBottomRightNeighbour(),
			GetBottomLeftNeighbour(),
			GetTopLeftNeighbour()
		};
	}
	
	public List<MRLogicCell> GetNormalNeighbours() {
		return new List<MRLogicCell> {
			GetTopNeighbour(),
			GetRightNeighbour(),
			GetBottomNeighbour(),
			GetLeftNeighbour()
		};
	}
}
