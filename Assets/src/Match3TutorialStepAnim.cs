/*
 * Queued action that runs one tutorial step. On start it pushes every cell back to a tutorial
 * depth and marks it inactive, then brings forward and activates only the cells listed for the
 * current step. A pointing hand then moves from each listed gem to the next, one segment at a
 * time. When the hand passes the last gem, it sets cellsEffect and is hidden; a branch that plays
 * each gem's highlight in turn runs only while handOnly is false. OnStart runs lazily from the
 * first Update. OnFinish advances the step counter and, after the last step, restores every cell
 * and turns tutorial mode off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3TutorialStepAnim : Match3IAction {

	private Match3Settings settings;
	private Match3GameManager gameManager;
	private Match3Logic logic;
	private Match3View gui;
	List<int[]> stepIndexes;
	int curGem = 0;
	int curHandCell = 0;
	List<Match3GemGUI> stepGems;
	
	GameObject hand;
	Transform handTransf; 
	CustomEntityComponent handEntity;
	Vector3 handStart;
	Vector3 handFinish;
	Vector3 handCurrent;
	
	bool cellsEffect = false;
	
	bool started = false;
	bool isDone = false;
	
	/// <summary>
	/// -1 means the next hand segment or gem highlight has not been set up yet; otherwise it is a
	/// running value.
	/// </summary>
	float delay = -1;
	bool handOnly = true;
	
	public Match3TutorialStepAnim() {}

	public void OnStart() {
		gameManager = Match3GameManager.Instance;
		settings = gameManager.settings;
		logic = gameManager.logic;
		gui = Match3View.Instance;
		
		// get indexes of cell in this step
		stepIndexes = settings.tutorialSteps[settings.tutorialCurStep];
		
		//unactive blank cells
		List<Match3CellGUI> cells = gui.gameField.GetCells();
		float z = settings.tutorialCellsZ;
		foreach(Match3CellGUI cell in cells) {
			cell.IsActive = false;
			Vector3 pos = cell.GetPosition();
			pos.z = z;
			cell.SetPosition(pos);
		}
		
		Match3GameFieldLogic field = logic.gameField;
		
		stepGems = new List<Match3GemGUI>();
		
		foreach(int[] indexes in stepIndexes) {
			// Step entries are (column, row) pairs converted to flat cell indices.
			Match3CellGUI cell = cells[field.GetIndexByColRow(indexes[0], indexes[1])];
			cell.IsActive = true;
			stepGems.Add(cell.GetGem());
			
			Vector3 pos = cell.GetPosition();
			// Listed cells go back to the normal depth so they stand apart from the ones left at
			// tutorialCellsZ.
			pos.z = settings.cellZ;
			cell.SetPosition(pos);
		}
		
		InitHand();
		
		// so we can testing tutorial
		if(!gameManager.inputEnabled)
			gameManager.inputEnabled = true;
		
		started = true;
	}
	
	private void InitHand() {
		//create Hand
		handEntity = gui.GenerateObject(settings.handName, 0);
		handEntity.SetState("default", WrapMode.Loop, false, true);
		hand = handEntity.gameObject;
		handTransf = hand.transform;
		
		InitHandMove();
		
		hand.SetActive(false);
	}
	
	//initialize hand movement
	private void InitHandMove() {
		// Reads the gem after curHandCell, so a step needs at least two cells.
		handStart = stepGems[curHandCell].GetPosition() + settings.handOffset;
		handFinish = stepGems[curHandCell + 1].GetPosition() + settings.handOffset;
		handCurrent = handStart;

		handTransf.localPosition = handCurrent;
		hand.SetActive(true);
	}
	
	private void SetFirstState (int ind)
	{
		Match3GemGUI cell = stepGems[ind];
		cell.SetState(cell.states[1], WrapMode.Once, false);
		if (cell.gemLogic.Type == "toy" && cell.gemLogic.BlockCounter > 0)
			cell.SetText (cell.gemLogic.BlockCounter.ToString ());
		// The highlight waits for its animation length plus a configured pause before the gem
		// returns to idle.
		if (stepGems.Count > 0)
			delay = cell.GetCurrentLabelDuration () + settings.tutorialGemsLightDelay;
		else delay = 0;
	}
	
	public void Update() {
		if (isDone)
			return;
		
		if (!started)
			OnStart();
		
		//	STOP WOBBLE GEM IF ON STAND SELECTED
		if (hand != null && !handOnly) {
			if (Match3ProcessInput.storedInput != null && Match3ProcessInput.storedInput.Count > 0) {
				handOnly = true;
				// If the current gem is highlighted but not in the player's chain, it is put back
				// into its looping idle state.
				if (cellsEffect && delay != -1 && !Match3ProcessInput.storedInput.Contains(stepGems[curGem].gemLogic.Cell)) {
					Match3GemGUI cell = stepGems[curGem];
					cell.SetState(cell.states[0], WrapMode.Loop, true);
					delay = -1;
				}
			}
		}

		if (cellsEffect && !handOnly) {
			if (delay == -1) {
				SetFirstState (curGem);
			} else {
                Match3GemGUI cell = stepGems[curGem];
                delay -= Time.deltaTime;
                // When the wait ends, the gem loops its idle state. After the last gem the counter
                // wraps and control passes back to the hand.
                if (delay <= 0)
                {
                    cell.SetState(cell.states[0], WrapMode.Loop, true);
                    delay = -1;
                    if (curGem == stepGems.Count - 1)
                    {
                        curGem = 0;
                        cellsEffect = false;
                    }
                    else curGem++;
                }
			}
		} else {	// ANIMATE THE HAND
			//starting point coordinates
			//finish point coordinates
			//hand animation speed
			//так как объект пула будет двигаться, эту инициализацию нужно делать каждый раз как подведет курсор к следующему объекту. Для этого есть delay
			if(delay == -1) {
				// The first frame of each segment only places the hand at its start and shows it;
				// motion begins next frame, with delay 0 marking the segment as running.
				InitHandMove();
				delay = 0;
				return;
			}
			
			float distance = Vector3.Distance(handStart, handFinish);
			
			// Despite the name this is a speed: each segment takes handMoveTime whatever its
			// length. Distance 3 with time 1.5 gives 2 units per second.
			float inverseTime = distance / settings.handMoveTime;
			
			float currentDistance = Vector3.Distance(handStart, handCurrent) + Time.deltaTime * inverseTime;
			
			float progress = currentDistance / distance;
			//~интерполяция между 2 точками
			handCurrent = Vector3.Lerp(handStart, handFinish,
				progress > 1 ? 1 : progress );
			
			handTransf.localPosition = handCurrent;
			
			//start wobbling
			if(progress > 1) {
				delay = -1;
				curHandCell++;
				if(curHandCell == stepGems.Count - 1) {
					curHandCell = 0;
					cellsEffect = true;
					hand.SetActive(false);
				}
			}
		}

	}
	
	public bool IsDone() {
		return this.isDone;
	}
	
	public void OnDestroy ()
	{
		// Guarded and nulled here, unlike OnFinish, which destroys the hand without clearing the
		// references.
		if(hand != null) {
			Object.Destroy(hand);
			hand = null;
			handTransf = null;
		}
	}
	
	public void OnFinish() {
		isDone = true;
		Object.Destroy(hand);
		// Each finished step moves on one entry in settings.tutorialSteps; passing the last index
		// ends tutorial mode.
		settings.tutorialCurStep++;
		
		//unactive tutorial mode
		if(settings.tutorialCurStep > settings.tutorialSteps.Length - 1) {
			//activate all hidden cells
			List<Match3CellGUI> cells = gui.gameField.GetCells();
			foreach(Match3CellGUI cell in cells) {
				cell.IsActive = true;
				Vector3 pos = cell.GetPosition();
				pos.z = settings.cellZ;
				cell.SetPosition(pos);
			}
			Match3GameManager manager = Match3GameManager.Instance;
			manager.IsTutorialOn = false;
			gameManager.logic.gameField.SetNormalChances();
		}
	}
}
