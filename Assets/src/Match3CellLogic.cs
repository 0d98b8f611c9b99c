/*
 * Holds one board cell's id, data value, grid column and row, the gem logic it carries, and links
 * to its neighbour cells. The four side neighbours are set from outside. The four diagonal ones
 * are worked out on demand from a vertical neighbour's side link and then cached. IsNeighbour uses
 * only column and row, not the links, so it gives an answer even before any links are set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3CellLogic {
	
	private int id; // id
	private int value; // data value
	private Match3GemLogic gem;
	private int col;
	private int row;
	
	private Match3CellLogic topNeighb;
	private Match3CellLogic bottomNeighb;
	private Match3CellLogic leftNeighb;
	private Match3CellLogic rightNeighb;
	private Match3CellLogic topLeftNeighb;
	private Match3CellLogic topRightNeighb;
	private Match3CellLogic bottomLeftNeighb;
	private Match3CellLogic bottomRightNeighb;
	
	public Match3CellLogic() {
	}
	
	public int GetId() {
		return this.id;
	}
	
	public void SetId( int newId) {
		this.id = newId;
	}

	public int GetValue() {
		return this.value;
	}
	
	public void SetValue( int newValue) {
		this.value = newValue;
	}

	public int GetCol() {
		return this.col;
	}

	public void SetCol( int newCol) {
		this.col = newCol;
	}
	
	public int GetRow() {
		return this.row;
	}

	public void SetRow( int newRow) {
		this.row = newRow;
	}

	public Match3GemLogic GetGem() {
		return gem;
	}
	
	public void SetGem(Match3GemLogic newGem) {
		this.gem = newGem;
	}
	
	//----------NeighboursCode-----------
	
	public bool IsNeighbour(Match3CellLogic cell) {
		// True when both column and row differ by at most one, so diagonals count and so does the
		// cell itself (dx = dy = 0). Example: (3,4) against (4,5) gives dx 1, dy 1, true; against
		// (5,4) gives dx 2, false. A null cell throws here.
		int dx = Mathf.Abs(this.col - cell.GetCol());
		int dy = Mathf.Abs(this.row - cell.GetRow());

		return dx < 2 && dy < 2;
	}
	
	public Match3CellLogic GetTopNeighbour ()
	{
		return topNeighb;
	}
	
	public void SetTopNeighbour (Match3CellLogic top)
	{
		this.topNeighb = top;
	}
	
	public Match3CellLogic GetBottomNeighbour ()
	{
		return bottomNeighb;
	}
	
	public void SetBottomNeighbour (Match3CellLogic bottom)
	{
		this.bottomNeighb = bottom;
	}
	
	public Match3CellLogic GetLeftNeighbour ()
	{
		return leftNeighb;
	}
	
	public void SetLeftNeighbour (Match3CellLogic left)
	{
		this.leftNeighb = left;
	}
	
	public Match3CellLogic GetRightNeighbour ()
	{
		return rightNeighb;
	}
	
	public void SetRightNeighbour (Match3CellLogic right)
	{
		this.rightNeighb = right;
	}
	
	public Match3CellLogic GetTopLeftNeighbour ()
	{
		// A null result is not cached, so the lookup is tried again on each call until the links
		// exist. Once a diagonal is found, it is kept even if the links are reassigned later.
		if (topLeftNeighb == null && topNeighb != null)
			topLeftNeighb = topNeighb.GetLeftNeighbour ();
		return topLeftNeighb;
	}
	
	public Match3CellLogic GetTopRightNeighbour ()
	{
		if (topRightNeighb == null && topNeighb != null)
			topRightNeighb = topNeighb.GetRightNeighbour ();
		return topRightNeighb;
	}
	
	public Match3CellLogic GetBottomLeftNeighbour ()
	{
		if (bottomLeftNeighb == null && bottomNeighb != null)
			bottomLeftNeighb = bottomNeighb.GetLeftNeighbour ();
		return bottomLeftNeighb;
	}
	
	public Match3CellLogic GetBottomRightNeighbour ()
	{
		if (bottomRightNeighb == null && bottomNeighb != null)
			bottomRightNeighb = bottomNeighb.GetRightNeighbour ();
		return bottomRightNeighb;
	}

	public List<Match3CellLogic> GetAllNeighbours () {
		// Returns eight entries clockwise from the top. Entries past the board edge are null and
		// stay in the list, so callers must skip them.
		return new List<Match3CellLogic> {
			GetTopNeighbour (),
			GetTopRightNeighbour (),
			GetRightNeighbour (),
			GetBottomRightNeighbour (),
			GetBottomNeighbour (),
			GetBottomLeftNeighbour (),
			GetLeftNeighbour (),
			GetTopLeftNeighbour ()
		};
	}
	//---------------
}
