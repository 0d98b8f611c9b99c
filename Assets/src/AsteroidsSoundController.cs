/*
 * Schedules the spoken labels that announce each asteroid of a wave so they play one after
 * another. A running delay starts at one second, grows by each played clip's duration, and resets
 * to one second after the wave's last asteroid. An asteroid is named by color alone, by shape
 * alone, or by shape then color.
 */
using UnityEngine;

public class AsteroidsSoundController {
	private SpaceShooterLogic logic;
	private float currentDelay;
	public AsteroidsSoundController (SpaceShooterLogic logic) {
		this.logic = logic;
		ClearDelay();
	}

	public void ClearDelay() {
		currentDelay = 1f;
	}
	
	public void IncrementDelay(bool lastInWave, string label, bool forAll = false) {
		if (!lastInWave || forAll) {
			currentDelay += logic.soundPlayer.GetSoundDuration(label);
		} else {
			ClearDelay();
		}
	}
	public void PlayAsteroidSound(int currentShape, int currentColor, int waveIndex, bool lastInWave) {
		string shapeLabel = logic.settings.shapes[currentShape];
		string colorLabel = logic.settings.colors[currentColor];
		if (logic.asteroidsController.allShapesSame) {
			logic.soundPlayer.Play(colorLabel, false, currentDelay, true);
			IncrementDelay(lastInWave, colorLabel);
			return;
		}
		logic.soundPlayer.Play(shapeLabel, false, currentDelay, true);
		if (!logic.asteroidsController.allColorsAvailable) {
			// Passing forAll makes the color clip follow the shape clip even for the wave's last
			// asteroid; the reset happens only after the color clip.
			IncrementDelay(lastInWave, shapeLabel, true);
			logic.soundPlayer.Play(colorLabel, false, currentDelay, true);
			IncrementDelay(lastInWave, colorLabel);
		} else {
			IncrementDelay(lastInWave, shapeLabel);
		}
	}
}
