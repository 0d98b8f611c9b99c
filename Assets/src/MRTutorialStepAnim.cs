/*
 * Runs one tutorial step. Every board cell is dimmed and disabled except the cells of the
 * suggested move, and a hand sprite loops from gem to gem along them until the step finishes.
 * Update drives a small state machine on delay: -1 places the hand at the start of the next
 * segment, 0 means moving, and a positive value is a pause. Finishing uses up one tutorial step
 * and, when none remain, restores the board and turns tutorial mode off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MRTutorialStepAnim : Match3IAction {

	private MRSettings settings;
	private MRGameManager gameManager;
	private MRLogic logic;
	private MRGui gui;
	private List<int[]> stepIndexes;
	private int curGem;
	private int curHandCell;
	private List<MRGUIGem> stepGems;
	private GameObject hand;
	private Transform handTransf;
	private CustomEntityComponent handEntity;
	private Vector3 handStart;
	private Vector3 handFinish;
	private Vector3 handCurrent;
	private float delay = -1.0f;
	private bool waitDelay;
	private bool started;
	private bool isDone;
	private bool handLayerSet;

	public MRTutorialStepAnim(List<int[]> tutorialStepTask) {
		stepIndexes = tutorialStepTask;
		started = false;
	}
	
	public void OnStart() {
		gameManager = MRGameManager.Instance;
		settings = gameManager.settings;
		logic = gameManager.logic;
		gui = gameManager.gui;
		List<MRGUICell> cells = gui.gameField.GetCells();
		foreach (MRGUICell cell in cells) {
			cell.IsActive = false;
			cell.GetGem().SetOpacity(0.5f);
		}

		MRGameFieldLogic field = logic.gameField;

		stepGems = new List<MRGUIGem>();
		foreach (int[] step in stepIndexes) {
			// Steps hold row then column, and the GUI cell list is indexed with the logic field's
			// row-major index.
			MRGUICell cell = cells[field.GetIndexByColRow(step[0], step[1])];
			cell.IsActive = true; 
			cell.GetGem().SetOpacity(1.0f);
			stepGems.Add(cell.GetGem());
		}
		InitHand();
		if (!gameManager.inputEnabled) {
			gameManager.inputEnabled = true;
		}
		gameManager.EnableInput();
		started = true;
	}

	private void SetHandLayer() {
		var spriteTr = handEntity.transform.FindChild("sprite");
		if (spriteTr != null) {
			spriteTr.gameObject.layer = 5; // UI
			handLayerSet = true;
		}
	}

	private void InitHand() {
		handEntity = gui.GenerateObject(settings.handName, 0);

		var layer = LayerMask.NameToLayer("UI");
		handEntity.gameObject.layer = layer;
		
		handEntity.SetState("default", WrapMode.Loop, false, true, true);

		hand = handEntity.gameObject;
		handTransf = hand.transform;
		InitHandMove();
		hand.SetActive(false);
	}

	private void InitHandMove() {
		// Needs at least two step gems, since each segment runs from curHandCell to the next one.
		handStart   = stepGems[curHandCell].GetPosition() + settings.handOffset;
		handFinish  = stepGems[curHandCell + 1].GetPosition() + settings.handOffset;
		handCurrent = handStart;
		handTransf.localPosition = handCurrent;
		hand.SetActive(true);
	}

	private void MoveHand() {
		if (delay > 0) {
			return;
		}
		// Speed is set so that each segment lasts handMoveTime. A 2-unit segment with handMoveTime
		// 0.5 moves 4 units per second, so a 0.02 s frame adds 0.04 to progress.
		float dist = Vector3.Distance(handStart, handFinish);
		float speed = dist / settings.handMoveTime;
		float curDist = Vector3.Distance(handStart, handCurrent) + Time.deltaTime * speed;
		float progress = curDist / dist;

		handCurrent = Vector3.Lerp(handStart, handFinish, progress > 1 ? 1.0f : progress);
		handTransf.localPosition = handCurrent;

		if (progress > 1) {
			delay = -1.0f;
			curHandCell++;
			// After the last segment the hand pauses 0.5 s on the final gem before restarting from
			// the first.
			if (curHandCell == stepGems.Count - 1) {
				curHandCell = 0;
				waitDelay = true;
				delay = 0.5f;
			}
		}
	}

	public void Update() {
		if (isDone) {
			return;
		}
		if (!started) {
			OnStart();
		}

		if (delay == -1.0f) {
			InitHandMove();
			if (!waitDelay) {
				delay = 0.0f;
			}
		}
		else {
			delay = (delay > 0) ? delay -= Time.deltaTime : 0.0f;
			if (waitDelay && delay <= 0.0f) {
				waitDelay = false;
				delay = -1.0f;
			}
			else {
				
				MoveHand();
			}
		}
	}

	public bool IsDone() {
		return isDone;
	}

	public void OnDestroy() {
		if (hand != null) {
		    UnityEngine.Object.Destroy(hand);
			hand = null;
			handTransf = null;
		}
	}
	
	public void OnFinish() {
		isDone = true;

		UnityEngine.Object.Destroy(hand);
		
		// Lowering this count changes the step number MRLogicGenerateTask derives from it, which
		// decides whether diagonal or orthogonal pairs are chosen.
		settings.tutorialStepsCount--;
		if (settings.tutorialStepsCount <= 0) {
			List<MRGUICell> cells = gui.gameField.GetCells();
			foreach (MRGUICell cell in cells) {
				cell.IsActive = true;
				cell.GetGem().SetOpacity(1.0f);
			}
			
			MRGameManager.Instance.IsTutorialOn = false;
		}
	}
}
