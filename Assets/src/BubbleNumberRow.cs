/*
 * Describes one field row by its number and offset flag; an odd row holds one column fewer than
 * COLS (7 instead of 8), and Revert flips the flag and recounts the columns.
 */
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class BubbleNumberRow
{
	public int  number;
	public bool isOdd;
	public int  colsNumber;

	public BubbleNumberRow(int number, bool isOdd)
	{
		this.number = number;
		this.isOdd = isOdd;
		SetColsNumber();
	}

	public void Revert()
	{
		isOdd = !isOdd;
		SetColsNumber();
	}

	private void SetColsNumber()
	{
		colsNumber = BubbleNumberSettings.COLS;
		if (isOdd)
			colsNumber--;
	}
}
