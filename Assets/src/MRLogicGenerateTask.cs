/*
 * Picks the next target sum for the player. It tries random cells from all rows except the bottom
 * two, pairing each with one neighbour so their gem values add up to at most taskMax. The result
 * goes to the game manager and the task text. In tutorial mode the chosen cells are also handed to
 * a new tutorial hand animation queued after this action.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRLogicGenerateTask : Match3IAction {
	
	private MRGameManager gameManager;
	private MRLogic logic;
	private List<int[]> tutorialStepTask;
	private bool started;
	private bool isDone;

	public MRLogicGenerateTask(MRGameManager manager) {
		gameManager = manager;
		logic = gameManager.logic;
	}
	
	// Finds a task number from a cell and its neighbours
	private int GetTaskNumber(MRLogicCell cell, List<MRLogicCell> list, int sum) {
			
		int outSum = sum;
		outSum += cell.GetGem().Value;

		if (outSum > gameManager.session.taskMax) {
			return outSum;
		}
		
		list.Add(cell);
		
		if (list.Count > 1) {
			return outSum;
		}
		
		List<MRLogicCell> neighs = cell.GetAllNeighbours();
		
		if (gameManager.IsTutorialOn) {
			MRSettings settings = gameManager.settings;
			// Tutorial step 0 allows only diagonal pairs and step 1 only orthogonal ones; later
			// steps use all eight neighbours.
			int tutorialSteps = gameManager.tutorialStepsCount - settings.tutorialStepsCount;
			if (tutorialSteps == 0) {
				neighs = cell.GetDiagonalNeighbours();
			}
			else if (tutorialSteps == 1) {
				neighs = cell.GetNormalNeighbours();
			}
		}

		foreach(MRLogicCell neigh in neighs) {
			
			if (neigh == null || list.Contains(neigh)) {
				continue;
			}

			int value = neigh.GetGem().Value;
			if (value + outSum > gameManager.session.taskMax) {
				continue;
			}

			outSum = GetTaskNumber(neigh, list, outSum);
			break;
		}

		return list.Count > 1 ? outSum : 0;
	}
	
	public void OnStart() {
		started = true;

		List<MRLogicCell> cells = logic.gameField.GetCells();
		List<int> availableCells = new List<int>();
		int rows = logic.gameField.Rows();
		int cols = logic.gameField.Cols();

		// count of not fallen cells - it is guaranty that task would not impossible
		int count = (rows - 2) * cols;
		for (int i = 0; i < count; i++) {
			availableCells.Add(i);
		}

		int taskNumber = gameManager.taskNumber;
		List<MRLogicCell> possibleArr = new List<MRLogicCell>();

		// Repeats until it finds a nonzero sum that differs from the current task, removing each
		// tried cell. If candidates run out, the last result is kept even when it repeats or is 0.
		while ((taskNumber == gameManager.taskNumber || taskNumber == 0) && availableCells.Count > 0) {
			int number = Random.Range(0, availableCells.Count);
			possibleArr = new List<MRLogicCell>();
			taskNumber = GetTaskNumber(cells[availableCells[number]], possibleArr, 0);
			availableCells.RemoveAt(number);
		}

		tutorialStepTask = new List<int[]>();
		if (taskNumber > gameManager.session.taskMax) {
			Debug.LogError("taskNum = " + taskNumber + " taskMax = " + gameManager.session.taskMax);

			taskNumber = 0;
		}
		else if (gameManager.IsTutorialOn) {
				for (int ii = 0; ii < possibleArr.Count; ii++) {
					int[] step = new int[2];
					step[0] = possibleArr[ii].GetRow();
					step[1] = possibleArr[ii].GetCol();
					tutorialStepTask.Add(step);
				}
		}

		gameManager.taskNumber = taskNumber;
		gameManager.gui.SetTaskText(taskNumber.ToString());
	}

	public void Update() {
		if (!started) {
			OnStart();
		}
		OnFinish();
	}

	public bool IsDone() {
		return isDone;
	}
	
	public void OnFinish() {
		isDone = true;

		if (gameManager.IsTutorialOn) {
			 gameManager.tutorialAnim = new MRTutorialStepAnim(tutorialStepTask);
			 gameManager.EnqueueRest(gameManager.tutorialAnim);
		}
	}
}
