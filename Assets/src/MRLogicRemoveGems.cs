/*
 * Removes the gems under a selection. Blocked gems lose one block level and stay; other gems are
 * detached from their cell and dropped from the field's gem list. Finishing cuts any running
 * gem-state effect short, clears pending effects and then queues the GUI removal effect for the
 * same cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class MRLogicRemoveGems : Match3IAction {

	private MRGameManager gameManager;
	private MRLogic logic;
	private List<MRLogicCell> inputCells;
	private bool isDone;
	
	public MRLogicRemoveGems(List<MRLogicCell> inputCells) {
		// An empty selection marks the action done at once, so Update never runs and no effect is
		// queued.
		if (inputCells.Count < 1) {
			Debug.LogError("inputCells is empty in MRLogicRemoveGems");
			isDone = true;
			return;
		}

		gameManager = MRGameManager.Instance;
		logic = gameManager.logic;
		this.inputCells = inputCells;
	}
	
	public void OnStart() {
	}

	public void Update() {
		if (isDone) {
			return;
		}

		List<MRLogicGem> gems = logic.gameField.GetGems();
		for (int i = 0; i < inputCells.Count; ++i) {
			MRLogicCell cell = inputCells[i];
			MRLogicGem gem = cell.GetGem();
			if (gem == null) {
				Debug.LogError("logic gem == null " + cell.GetCol() + "; " + cell.GetRow());
				continue;
			}
			
			if (gem.BlockCounter > 0) {
				gem.BlockCounter--;
				continue;
			}

			cell.SetGem(null);
			if (gems.Contains(gem)) {
				gems.Remove(gem);
			}
		}
			
		OnFinish();
	}
	
	public bool IsDone() {
		return isDone;
	}

	public void OnFinish() {
		isDone = true;

		if (MRGUIGemsChangeState.Instance != null) {
			MRGUIGemsChangeState.Instance.ImmediateFinish();
		}
		// Clearing comes before enqueuing so that the new removal effect is not discarded.
		gameManager.CleanUpEffectsQueue();

		if (inputCells == null) {
			Debug.LogStatistics("inputCells == null in OnFinish() MRLogicRemoveGems");
			return;
		}

		if (inputCells.Count < 1) {
			Debug.LogStatistics("inputCells.Count < 1 in OnFinish() MRLogicRemoveGems");
			return;
		}

		gameManager.EnqueueEffect(new MRGUIRemoveGems(inputCells));
	}
}
