/*
 * Spawns asteroid waves for a level and judges shots. BeginRush reads the level's total from
 * meteorQuantity, and each wave takes its size from meteorWaves, pulls asteroids from the pool and
 * announces them through the sound controller. An asteroid raising NewWave pools the current wave
 * and starts the next, and the level completes once the total is used up. Clicks fire the weapon,
 * mark an in-range current asteroid right or wrong, and, outside tutorials, raise Unlock after
 * half a second of unpaused time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SpaceAsteroidsController : BaseComponent {
	public event Action Unlock;
	public event Action<SpaceShooterButton> NewAsteroid;

	private int asteroidsQuantity;
	private int waveCount;
	
	/// <summary>
	/// When true, any of six colors may appear and only the shape must match; otherwise an asteroid
	/// copies its button's color and both must match.
	/// </summary>
	public bool allColorsAvailable; 
	public bool allShapesSame;
	private int currentShape;
	private int currentColor;
	public SpaceAsteroidsWave currentWave;
	private SpaceShooterButton tutorialButton;
	private SpaceAsteroidsPool pool;
	private AsteroidsSoundController soundController;
	private CustomGameTimer timer;
    private SpaceShooterLogic logic;
    public void Init(SpaceShooterLogic logic) {
        this.logic = logic;
        timer = new CustomGameTimer(logic);
        pool = new SpaceAsteroidsPool(logic);
        soundController = new AsteroidsSoundController(logic);
    }
	
	private void OnDestroy() {
		foreach (SpaceShooterButton button in  logic.buttonsController.Buttons) {
				if (button != null) {
					button.Clicked -= OnShootButtonClicked;
				}
			}
	}

	
	public void FillCurrentButtons(List<SpaceShooterButton> buttons) {
		
		foreach (SpaceShooterButton button in  logic.buttonsController.Buttons) {
				button.Clicked += OnShootButtonClicked;
			}
	}
	
	public void BeginRush(int currentLevel) { 
		// Only levels 0–5 start a wave.
		if (currentLevel < 6) {
			asteroidsQuantity = logic.settings.meteorQuantity[currentLevel];
			waveCount = 0;
			CreateAsteroidsWave();
		}
	}

	private void OnShootButtonClicked(SpaceShooterButton button) {
        logic.weldanoController.Shoot(button.ColorIndex);
		logic.soundPlayer.Play("shoot");
		if (currentWave != null && currentWave.CurrentAsteroid != null) {
			PerformShoot(button);
		}
		if (!logic.IsTutorialOn) {
			StartCoroutine("UnlockButtons");
		}
	}

	private void PerformShoot(SpaceShooterButton button) {
		SpaceShooterAsteroid asteroid = currentWave.CurrentAsteroid;
		if (IsRightDistance(asteroid)) {
			if (IsRightTarget(button, asteroid)) {
				asteroid.RightShoot();
			} else {
				asteroid.WrongShoot();
			}
		}
	}

	private void OnNewWave() {
		CreateAsteroidsWave();
	}
	
	private void OnButtonsUnlock() {
		if (Unlock != null) {
			Unlock();
		}
	}

	private bool IsRightDistance(SpaceShooterAsteroid asteroid) {
		// The asteroid is in range once its rect's yMin is at or below the line's TopBorder.
		return (asteroid.Wrapper.ContentRect.yMin <= logic.line.TopBorder);
	}

	private bool IsRightTarget(SpaceShooterButton button, SpaceShooterAsteroid asteroid) {
		if (allColorsAvailable) {
			return (button.ShapeIndex == asteroid.shapeIndex);
		}
		return (button.ColorIndex == asteroid.colorIndex && button.ShapeIndex == asteroid.shapeIndex);
	}
	
	// asteroids region:
	public void CreateAsteroidsWave() {
		ClearCurrentWave();
		// This check runs after clearing, so the final wave is pooled before the level completes.
		if (asteroidsQuantity <= 0) {
			logic.levelController.CompleteLevel();
            return;
		}
		CreateWave();
	}
	private void CreateWave() {
		// For example, quantity 5 with waves {2,3} spawns 2 and then 3, marking the second wave
		// lastInLevel; its NewWave then completes the level.
		int wavesCount = logic.settings.meteorWaves[waveCount];
		asteroidsQuantity -= wavesCount;
		waveCount++;
		currentWave = new SpaceAsteroidsWave(wavesCount);
		for (int i = 0; i < wavesCount; i++) {
			CreateAsteroid(i);
		}
		if (asteroidsQuantity <= 0) {
			currentWave.lastInLevel = true;
		}
		logic.soundPlayer.Play("shape_fly");
	}
	private void CreateAsteroid(int waveIndex) {
		GetAsteroidSettings();
		SpaceShooterAsteroid asteroid = pool.GetObject(currentShape, currentColor, waveIndex);
		// Unsubscribed in ClearCurrentWave before pooling, so a reused asteroid carries only one
		// handler.
		asteroid.NewWave += OnNewWave;
		
		currentWave.AddAsteroid(asteroid);
		asteroid.EnableMovement();
		soundController.PlayAsteroidSound(currentShape, currentColor, waveIndex, asteroid.LastInWave);
	}
	
	private void GetAsteroidSettings() {
		// The shape always comes from a real button, and NewAsteroid reports which button was
		// used.
		int index = UnityEngine.Random.Range(0, logic.buttonsController.Buttons.Count);
		SpaceShooterButton button = logic.buttonsController.Buttons[index];
		currentShape = button.ShapeIndex;
		if (allColorsAvailable) {
			currentColor = UnityEngine.Random.Range(0, 6);
		} else {
			currentColor = button.ColorIndex;
		}
		if (NewAsteroid != null) {
			NewAsteroid(button);
		}
	}
	
	private void ClearCurrentWave() {
		if (currentWave != null) {
			foreach (SpaceShooterAsteroid asteroid in currentWave.asteroids) {
				asteroid.NewWave -= OnNewWave;
				pool.PoolObject(asteroid);
			}
			currentWave = null;
		}
	}

	private IEnumerator UnlockButtons() {
		yield return StartCoroutine(timer.Count(0.5f));
		OnButtonsUnlock();
		yield return null;
	}
	public void StopAsteroids () {
		// currentWave is null after ClearCurrentWave when no further wave is created.
		currentWave.StopAsteroids();
	}
}
