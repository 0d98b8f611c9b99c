/*
 * Models a bar that drains over time and is topped up toward a target after each move; while it is
 * above zero, it advances the distance travelled. Update moves the value by speed times direction
 * and returns to draining once the value passes the target. The fill fraction is exposed as coef.
 */
using UnityEngine;

public class MRLogicProgressBar {

	public float capacity;
	public float value;
	public float speed;
	public float targetValue;
	public int direction = -1; // -1 - to down, +1 to up
	public float coef;
	private MRGameManager gameManager;
	private MRSettings settings;

	public MRLogicProgressBar(MRGameManager gameManager) {

		this.gameManager = gameManager;
		settings = gameManager.settings;
		InitValues();
	}

	public void InitValues() {
		capacity = settings.scenarioSettings.progressBarCapacity;
		value = capacity * settings.scenarioSettings.progressBarStartCoef;
		speed = gameManager.session.progressSpeed;
	}

	public void SetDefaultValues() {
		targetValue = 0;
		speed = gameManager.session.progressSpeed;
		direction = -1;
	}

	public void SetNewTarget(float newTarget) {

		if (newTarget < 0) {
			newTarget = 0;
		}
		if (newTarget > capacity) {
			newTarget = capacity;
		}

		targetValue = newTarget;
		direction = targetValue >= value ? 1 : -1;
		SetSpeed(settings.scenarioSettings.progressBarAddSpeed);
	}

	public void SetSpeed(float newSpeed) {
		speed = newSpeed;
	}

	public void SetNewDirection(int newDirection) {
		direction = newDirection;
	}

	public void Update () {

		// In tutorial mode, draining stops but filling still runs.
		int tutorialDir = gameManager.IsTutorialOn && direction < 0 ? 0 : direction;

		value += Time.deltaTime * speed * tutorialDir;

		// Example: capacity 100, value 40 and refill 20 give target 60. The bar rises at
		// progressBarAddSpeed until it exceeds 60, then drains at the session speed.
		if (targetValue != 0 && value > targetValue) {
			SetDefaultValues();
		}
		
		if (value <= 0) {
			value = 0;
		}
		else {
			if (value >= capacity) {
				value = capacity;
			}
			float speedCoef = gameManager.session.SpeedUp ? settings.scenarioSettings.distnceCoef : 1.0f;
			gameManager.IncDistance(Time.deltaTime * settings.scenarioSettings.distanceSpeed * speedCoef);
		}

		coef = value / capacity;
	}

}
