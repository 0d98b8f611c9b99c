/*
 * Keeps inactive asteroids in lists keyed by color index, under a pool object parented to the
 * logic's transform. The constructor pre-creates one asteroid for each of six colors. GetObject
 * reuses the oldest pooled asteroid of that color or makes a new one, then positions it and starts
 * its fly label.
 */
using System.Collections.Generic;

using UnityEngine;

public class SpaceAsteroidsPool {
	private Transform cachedTransform;
	
	public Dictionary<int, List<SpaceShooterAsteroid>> poolObjects = new Dictionary<int, List<SpaceShooterAsteroid>>();
	private SpaceShooterLogic logic;
	public SpaceAsteroidsPool(SpaceShooterLogic logic) {
        this.logic = logic;
        GameObject storage = new GameObject("AsteroidsPool");
		cachedTransform = storage.transform;
        cachedTransform.parent = logic.cachedTransform;
		CreateAsteroids();
	}
	
	private void CreateAsteroids() {
		for (int i = 0; i < 6; i++) {
			poolObjects[i] = new List<SpaceShooterAsteroid>();
			poolObjects[i].Add(NewAsteroid(i));
		}
	}
	
	private SpaceShooterAsteroid NewAsteroid(int colorIndex) {
		SpaceShooterAsteroid asteroid = logic.GetAsteroid(colorIndex);
		asteroid.gameObject.transform.parent = cachedTransform;
		return asteroid;
	}

	public void PoolObject(SpaceShooterAsteroid asteroid) {
		// The key is the color index, which must be 0–5 because only those lists exist.
		int key = asteroid.colorIndex;
		asteroid.gameObject.SetActive(false);
		poolObjects[key].Add(asteroid);
	}

	public SpaceShooterAsteroid GetObject(int shapeIndex, int colorIndex, int waveIndex) {
		SpaceShooterAsteroid asteroid = null;
		if (poolObjects[colorIndex].Count > 0) {
			asteroid = poolObjects[colorIndex][0];
			poolObjects[colorIndex].RemoveAt(0);
		} else {
			asteroid = NewAsteroid(colorIndex);
		}
		string shape = logic.settings.shapes[shapeIndex];
		string color = logic.settings.colors[colorIndex];
		string label = shape + "-" + color + " fly";
		// Asteroids in a wave stack 275 units apart above meteorPosition; for example, waveIndex 2
		// starts 550 higher.
		int multiply = 275 * waveIndex;
		Vector3 offset = Vector3.up * multiply; 
		asteroid.cachedTransform.localPosition = logic.settings.meteorPosition + offset;
		asteroid.shapeIndex = shapeIndex;
		asteroid.SetActive(false);
		asteroid.gameObject.SetActive(true);
		asteroid.PlayLabel(label, true);
		return asteroid;
	}
}
