/*
 * Tracks level progress through a list of mode steps taken from game mode settings 1. Each step
 * supplies the highest gem value, the task ceiling, a move count and the bar's drain speed.
 * MoveWasMade counts down moves and advances to the next step when they reach zero. The speed-up
 * and finish methods queue a character state change, set the first character's animations and
 * adjust the parallax speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * Game session object. Contains all level settongs.
 */
public class MRLogicGameSession {

	private MRSettings settings;
	private MRGameManager gameManager;
	private List<TextMesh> debugTexts;

	public List<MRSettings.ModeStep> mode;
	public int modeStep;
	public int fieldMaxNum;
	public int taskMax;
	public int modeMovesCount;
	public float progressSpeed;

	public MRLogicGameSession (MRGameManager manager) {
		gameManager = manager;
		settings = gameManager.settings;

		mode = settings.GetGameModeSettings(1);
		modeStep = 0;
		SetCurentStepProps();
	}

	public bool SpeedUp { get; set; }

	private void SetCurentStepProps() {
		MRSettings.ModeStep m = mode[modeStep];
		fieldMaxNum = m.fieldMaxNum;
		taskMax = m.maxTaskNumber;
		modeMovesCount = m.moves;
		progressSpeed = m.progressSpeed;

		if (debugTexts != null) {
			debugTexts[1].text = "taskMax: " + taskMax;
		}
	}

	/// <summary>
	/// Past the last step the index keeps growing, but the values stay those of the final step,
	/// which then applies for the rest of the game.
	/// </summary>
	private void IncModeStep() {
		modeStep++;
		if (modeStep >= mode.Count) {
			return;
		}
		SetCurentStepProps();
	}

	public void StartSpeedUp() {

		gameManager.EnqueueRest(new MRGUIChangeCharacterState());
        MRGUICharacter eren = MRGUIChangeCharacterState.Instance.characters[0];
		eren.onceState = "speedup_start";
		eren.loopedState = "speedup_loop";  
		eren.delay = -1;

		SpeedUp = true;
		gameManager.gui.parallaxWorld.SpeedUp();
	}
	
	public void EndSpeedUp() {

		gameManager.EnqueueRest(new MRGUIChangeCharacterState());
		MRGUICharacter eren = MRGUIChangeCharacterState.Instance.characters[0];
		eren.onceState = "speedup_end";
		eren.loopedState = "idle";
		eren.delay = -1;
		
		SpeedUp = false;
		gameManager.gui.parallaxWorld.SpeedDown(1f);
	}
	
	/// <summary>
	/// Ends play: the fail animation runs, parallax stops, the selection is cleared through a
	/// throwaway MRProcessInput, input is disabled and the level is flagged completed.
	/// </summary>
	public void FinishGame() {
		gameManager.EnqueueRest(new MRGUIChangeCharacterState());
		MRGUICharacter eren = MRGUIChangeCharacterState.Instance.characters[0];
		eren.onceState = "onfail";
		eren.loopedState = string.Empty;  
		eren.delay = -1;
		
		SpeedUp = false;
		gameManager.gui.parallaxWorld.SpeedDown(0);
		
		MRProcessInput input = new MRProcessInput(new List<int>());
		input.UnSelectAll();
		gameManager.DisableInput();
		gameManager.currentLevelCompleted = true;
	}

	/// <summary>
	/// Each move adds progressBarRefill to the progress bar target, which SetNewTarget clamps to
	/// capacity. Debug text references are fetched lazily because the GUI list may be empty at
	/// first.
	/// </summary>
	public void MoveWasMade() {
		modeMovesCount--;
		gameManager.SendEvent(true);

		if (gameManager.logicProgressBar != null) {
			var progressBar = gameManager.logicProgressBar;
			progressBar.SetNewTarget(progressBar.value + settings.scenarioSettings.progressBarRefill);
		}
		
		// increment the game mode
		if (modeMovesCount <= 0) {
			IncModeStep();
		}
		
		if (debugTexts == null && gameManager.gui.debugTexts != null && gameManager.gui.debugTexts.Count > 0) {
			debugTexts = gameManager.gui.debugTexts;
		}

		if (debugTexts != null) {
			debugTexts[0].text = "moves: " + modeMovesCount;
		}
	}
}
