/*
 * One queued action that takes a batch of touched cell indices and uses it to extend, trim or
 * finish the player's chain of selected cells. The chain and the connector graphics are static, so
 * each new instance for the next batch carries on the same chain. Update does all its work in one
 * call and then marks itself done. An empty batch finalizes the chain: a long enough chain is sent
 * for scoring and removal, and a shorter one is lit down and cleared. Gem highlights go through
 * Match3GUIGemsChangeState, and connectors are pooled between storedConnectors and freeConnectors.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3ProcessInput : Match3IAction {
	
	private Match3GameManager gameManager;
	private Match3Logic logic;
	private Match3View gui;
	/// <summary>
	/// Ordered chain of selected cells; the last element is the most recent one, which new cells
	/// must touch and backtracking removes.
	/// </summary>
	public static List<Match3CellLogic> storedInput;
	private List<Match3CellLogic> proccessed;
	private List<int> input;
	/// <summary>
	/// Only the GUI gems added during this instance's batch; these are what AddLightUpAction
	/// lights.
	/// </summary>
	private List<Match3GemGUI> gems;
	private bool isDone;
	
	public static List<Match3GUIConnector> storedConnectors;
	public static List<Match3GUIConnector> freeConnectors;
	
	public Match3ProcessInput(List<int> input)
	{
		gameManager = Match3GameManager.Instance;
		logic = Match3Logic.Instance;
		gui = Match3View.Instance;
		this.input = input;
		proccessed = new List<Match3CellLogic>();
		gems = new List<Match3GemGUI>();
		// The shared lists are created once, by the first instance, and are never reset by later
		// constructors.
		if (storedInput == null)
			storedInput = new List<Match3CellLogic>();
		if (storedConnectors == null)
			storedConnectors = new List<Match3GUIConnector>();
		if (freeConnectors == null)
			freeConnectors = new List<Match3GUIConnector>();
	}
	
	/// <summary>
	/// -1000 means no cell is recorded. It is reset when a chain is finalized and used to drop a
	/// repeated first touch.
	/// </summary>
	public static int lastCellTouched = -1000;
	
	//------------------------------------------
	//------- methodes for saving memory -------
	public Match3GUIConnector GetFreeConnector()
	{
		Match3GUIConnector connector;
		
		// Takes a pooled connector from the front and turns it back on. The caller is responsible
		// for adding it to storedConnectors.
		if (freeConnectors.Count > 0) {
			connector = freeConnectors[0];
			freeConnectors.RemoveAt(0);
			connector.SetActive(true);
			return connector;
		}
		
		// The pool is empty, so a new connector entity is built from settings.
		CustomEntityComponent entity = gui.GenerateObject(gui.settings.connectorName, 0); 
		connector = new Match3GUIConnector(entity, gui.settings.connectorDefaultState);
		
		return connector;
	}
	
	public void ReleaseConnector(Match3GUIConnector connector)
	{
	    connector.SetActive(false);
		// Moving it from one list to the other keeps each connector in just one of the two lists.
		storedConnectors.Remove(connector);
		freeConnectors.Add(connector);
	}
	
	//--------------------------------------------
	//---------- methodes to work with array connections
	private void SetNewConnection()
	{
		// A connector needs two cells and is placed between the last and second-to-last cell of
		// the chain. Logic cell ids index the GUI cell list directly, so both lists must share the
		// same order.
		if(storedInput.Count > 1) {
			
			Match3GUIConnector connector = GetFreeConnector();
			
			storedConnectors.Add(connector);
			
			List<Match3CellGUI> cells = gui.gameField.GetCells();
			Match3CellLogic prevCell = storedInput[storedInput.Count - 1];
			Match3CellLogic anotherCell = storedInput[storedInput.Count - 2];
			Match3CellGUI curCell = cells[prevCell.GetId()];
			Match3CellGUI anotherCurCell = cells[anotherCell.GetId()];
			//place connector in the middle of the cells
			connector.PlaceInTheMiddle(curCell.GetPosition(), anotherCurCell.GetPosition());
		}
	}
	
	private void RemoveConnection()
	{
		if(storedConnectors.Count > 0) {
			ReleaseConnector(storedConnectors[storedConnectors.Count - 1]);
		}
	}
	
	public static void CleanUpConnections()
	{	
		// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
		for(int i = storedConnectors.Count - 1; i >= 0; i--) {
			Match3GUIConnector connector = storedConnectors[i];
			connector.SetActive(false);
			storedConnectors.RemoveAt(i);
			freeConnectors.Add(connector);
		}
	}
	//---------------------------------
	
	public void OnStart ()
	{
		
	}
	
	private void CheckForUnselect (Match3CellLogic cell)
	{
		int removeIndex = -1;
		// Only touching the cell just before the last one counts as backtracking. With chain
		// [A,B,C], touching B removes C; touching A does nothing.
		if (storedInput.Count >= 2 && cell.GetId() == storedInput[storedInput.Count - 2].GetId())
			removeIndex = storedInput.Count - 1;
		
		if (removeIndex > -1) {
			int cellId = storedInput[removeIndex].GetId();
			Match3GemGUI gem = gui.gameField.GetCells()[cellId].GetGem();
			List<Match3GemGUI> toLightDown = new List<Match3GemGUI> { gem };
			AddLightDownAction(toLightDown);
			gameManager.soundPlayer.Play (Match3Settings.Sounds.ToyUnselect.ToString());
			storedInput.RemoveAt(removeIndex);
			RemoveConnection();
			// gems holds only this batch's additions, so this matters only when the removed gem
			// was added earlier in the same Update loop.
			if (gems.Contains(gem)) {
				Debug.LogError ("contains");
				gems.Remove(gem);
			}
		}
	}
	
	// Bonus section
	private string ApplyBonuses ()
	{
		string returnedValue = string.Empty;
		for (int i = 0; i < storedInput.Count; i++) {
			Match3CellLogic curCell = storedInput[i];
			Match3GemLogic gemLogic = curCell.GetGem ();
			// Only gem values from 5 to 99 are looked up in gemNames as possible rockets. The loop
			// re-reads Count, so cells a rocket adds are visited too, and a rocket swept into the
			// line fires in turn.
			if (gemLogic.Value > 4 && gemLogic.Value < 100) {
				if (gui.settings.gemNames [gemLogic.Value] == Match3Settings.Rockets.rocket_horizontal.ToString ()) {
					// Walks the left links to the board edge, then the right links, adding each
					// cell not already chained.
					Match3CellLogic cellCursor = curCell.GetLeftNeighbour ();
					while (cellCursor != null) {
						if (!storedInput.Contains (cellCursor)) 
							storedInput.Add (cellCursor);
						cellCursor = cellCursor.GetLeftNeighbour ();
					}
					cellCursor = curCell.GetRightNeighbour ();
					while (cellCursor != null) {
						if (!storedInput.Contains (cellCursor)) 
							storedInput.Add (cellCursor);
						cellCursor = cellCursor.GetRightNeighbour ();
					}
					returnedValue = Match3Settings.BonusType.rocket.ToString ();
					// Skips the vertical check for this cell.
					continue;
				} 
				if (gui.settings.gemNames [gemLogic.Value] == Match3Settings.Rockets.rocket_vertical.ToString ()) {
					Match3CellLogic cellCursor = curCell.GetTopNeighbour ();
					while (cellCursor != null) {
						if (!storedInput.Contains (cellCursor)) 
							storedInput.Add (cellCursor);
						cellCursor = cellCursor.GetTopNeighbour ();
					}
					cellCursor = curCell.GetBottomNeighbour ();
					while (cellCursor != null) {
						if (!storedInput.Contains (cellCursor)) 
							storedInput.Add (cellCursor);
						cellCursor = cellCursor.GetBottomNeighbour ();
					}
					returnedValue = Match3Settings.BonusType.rocket.ToString ();
				}
			}
		}
		// "rocket" if any rocket fired, otherwise an empty string.
		return returnedValue;
	}
	// END: Bonus section
	
	private void FinalizeInput ()
	{
		bool valid_count = true;
		// During the tutorial a chain only counts when its length equals the number of cells in
		// the current step; a match also ends the tutorial animation.
		if (Match3GameManager.Instance.IsTutorialOn) {
			Match3Settings settings = gui.settings;
			List<int[]> indexes = settings.tutorialSteps [gui.settings.tutorialCurStep];
			valid_count = storedInput.Count == indexes.Count;
			if (valid_count) {
				gameManager.tutorialAnim.OnFinish ();
			}
		}
		lastCellTouched = -1000;
		// At least three cells are needed. A chain of two is lit down and cleared instead of being
		// scored.
		if(storedInput.Count > 2 && valid_count) {
			string typeBonus = ApplyBonuses ();
			if (typeBonus == Match3Settings.BonusType.rocket.ToString ())
				gameManager.soundPlayer.Play (Match3Settings.Sounds.RocketFly.ToString());
			gameManager.soundPlayer.Play (Match3Settings.Sounds.LineExplosion.ToString());
			// storedInput is handed to Match3LogicAddScores here rather than cleared, and input
			// stays disabled while removal runs.
			AddRemoveGemsAction();
			gameManager.DisableInput();
		} else {
			// Nothing is selected, so there is nothing to light down.
			if (storedInput.Count < 1)
				return;
			List<Match3GemGUI> toLightDown = new List<Match3GemGUI>();
			for(int i = 0; i < storedInput.Count; i++) {
				int cellId = storedInput[i].GetId();
				Match3GemGUI gem = gui.gameField.GetCells()[cellId].GetGem();
				toLightDown.Add(gem);
			}
			
			storedInput = new List<Match3CellLogic>();
			CleanUpConnections();
			gameManager.soundPlayer.Play (Match3Settings.Sounds.ToyUnselect.ToString());
			AddLightDownAction(toLightDown);
		}
	}
	
	/// <summary>
	/// The chain colour is the first colour other than -1 found in the chain, then in the incoming
	/// batch. -100 comes back only when every gem checked has colour -1, and Update never rejects
	/// those.
	/// </summary>
	private int GetValidColor ()
	{
		int curColor;
		for (int i = 0; i < storedInput.Count; i++) {
			curColor = storedInput [i].GetGem ().Color;
			if (curColor != -1)
				return curColor;
		}
		List<Match3CellLogic> cells = logic.gameField.GetCells();
		for (int i = 0; i < input.Count; i++) {
			curColor = cells [input [i]].GetGem ().Color;
			if (curColor != -1)
				return curColor;
		}
		return -100;
	}
	
	public void Update()
	{
		// An empty batch ends the chain.
		if(input.Count < 1) {
			FinalizeInput ();
			OnFinish();
			return;
		}
		
		List<Match3CellLogic> cells = logic.gameField.GetCells();
		List<Match3CellGUI> cellsGui = gui.gameField.GetCells();
		
		int color = GetValidColor ();
			
		// double touch on the same cell fix
		// for first cell
		if(storedInput.Count > 0 && input.Count > 0) {
			// Only applies once the chain has started. If the first index repeats the last
			// recorded touch it is dropped, and if the batch is then empty the action ends without
			// relighting.
			if(lastCellTouched == input[0]) {
				input.RemoveAt(0);
				if(input.Count < 1) {
					OnFinish();
					return;
				}
			} else {
				lastCellTouched = input[0];
			}
		}
		
		for(int i = 0; i < input.Count; i++) {
			// getting current cell
			int cellId = input[i];
			Match3CellLogic curCell = cells[cellId];
			Match3GemLogic gem = curCell.GetGem();
			
			proccessed.Add(curCell);
			
			// returnValue means the cell is already chained; onCorrectLine means it touches the
			// last chained cell, including diagonally, and is always true for the first cell.
			bool returnValue = (storedInput.Count > 0) ? storedInput.Contains(curCell) : false;
			bool onCorrectLine = (storedInput.Count > 0) ? curCell.IsNeighbour(storedInput[storedInput.Count - 1]) : true;
			if(returnValue == false && onCorrectLine == true) { // if player didn't pass this point yet
				// if this cell is of another color
				if(gem.Color != -1 && gem.Color != color)
				{
					AddShakeWrongLineAction (i);
					AddLightUpAction ();
					// stop processing, finalize
					OnFinish();
					return;
				}
				gameManager.soundPlayer.Play (Match3Settings.Sounds.ToySelect.ToString());
				gems.Add (cellsGui [cellId].GetGem ());
				storedInput.Add(curCell);
				SetNewConnection();
			} else {
				// A cell that is already chained or not adjacent stops the loop; a chained one may
				// trigger a one-step backtrack.
				if(returnValue == true)
					CheckForUnselect(curCell);
				break;
			}
		}
		
		// For a new chain the repeat check above was skipped, so the first index is recorded here.
		if (lastCellTouched == -1000)
			lastCellTouched = input[0];
		
		AddLightUpAction ();
		
		OnFinish ();
	}
	
	void AddChangeStateAction(List<Match3GUIGemsChangeState.GUIGemNewState> list)
	{
		// While a state-change effect is running, new states are merged into it instead of
		// queueing a second effect.
		if (Match3GUIGemsChangeState.Instance != null) {
			Match3GUIGemsChangeState.Instance.AddGems(list);
		} else  {
			gameManager.EnqueueEffect(new Match3GUIGemsChangeState(list));
		}
	}
	
	void AddLightUpAction ()
	{
		List<Match3GUIGemsChangeState.GUIGemNewState> stateList = Match3GUIGemsChangeState.GenerateStateList (gems, 1, 2);
		AddChangeStateAction (stateList);
	}
	
	void AddRemoveGemsAction ()
	{
		// One move is counted per scored chain. SendEvent is passed true.
		gameManager.movesCount++;
		gameManager.EnqueueAction (new Match3LogicAddScores (storedInput));
		gameManager.SendEvent (true);
	}
	
	void AddShakeWrongLineAction (int ind)
	{
		List<Match3GemGUI> toLightDown = new List<Match3GemGUI> { gui.gameField.GetCells () [input [ind]].GetGem ()};
		gameManager.soundPlayer.StopPlaying (Match3Settings.Sounds.GemShake.ToString());
		gameManager.soundPlayer.Play (Match3Settings.Sounds.GemShake.ToString());
		List<Match3GUIGemsChangeState.GUIGemNewState> stateList = Match3GUIGemsChangeState.GenerateStateList (toLightDown, 6, 0);
		AddChangeStateAction (stateList);
	}
	
	void AddLightDownAction (List<Match3GemGUI> toLightDown)
	{
		List<Match3GUIGemsChangeState.GUIGemNewState> lightDownState = Match3GUIGemsChangeState.GenerateStateList (toLightDown, 3, 0);
		AddChangeStateAction (lightDownState);
	}
	
	public bool IsDone()
	{
		return this.isDone;
	}
	
	public void OnFinish()
	{
		this.isDone = true;
	}
}
