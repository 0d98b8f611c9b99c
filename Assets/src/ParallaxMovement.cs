/*
 * Drifts one randomly chosen planet at a time across the scene. Each cycle hides the previous
 * planet, shows a random one from the list given to Init, and moves it from meteorPosition's y to
 * the negated y while keeping the planet's own x and z. Init must run before Start, because Start
 * reads the settings and the planet list, and movement halts while the logic is paused.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ParallaxMovement : BaseComponent {
	private Transform currentPlanet;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private float accumulatedTime;
	private float moveTime;
	private List<Transform> planets = new List<Transform>();
	private SpaceShooterSettings settings;
	private BaseCustomLogic logic;
	public void Init(List<GameObject> planets, SpaceShooterSettings settings, BaseCustomLogic logic) {
		this.settings = settings;
		this.logic = logic;
		FillPlanets(planets);
	}
	private void Start() {
		float minTime = 20f;
		float maxTime = 40f;
		// The duration is drawn once here, between 20 and 40 seconds, so every later cycle uses
		// the same duration.
		moveTime = UnityEngine.Random.Range(minTime, maxTime);
		startPosition = settings.meteorPosition;
		endPosition = settings.meteorPosition;
		endPosition.y = -endPosition.y;
		PlaceOnStart();
	}
	private void PlaceOnStart() {
		GetCurrentPlanet();
		startPosition.x = currentPlanet.localPosition.x;
		endPosition.x = currentPlanet.localPosition.x;
		startPosition.z = currentPlanet.localPosition.z;
		endPosition.z = currentPlanet.localPosition.z;
		currentPlanet.localPosition = startPosition;
	}
	private void LateUpdate () {
		if (logic.Paused) {
			return;
		}
		if (accumulatedTime < moveTime) {
			Vector3 position = Vector3.Lerp(startPosition, endPosition, accumulatedTime / moveTime);
			currentPlanet.localPosition = position;
			accumulatedTime += Time.deltaTime;
		} else {
			PlaceOnStart();
			accumulatedTime = 0;
		}
	}
	private void GetCurrentPlanet() {
		// Integer Random.Range excludes the upper bound, so i is always a valid index; the same
		// planet can be picked twice in a row.
		int i = UnityEngine.Random.Range(0, planets.Count);
		if (currentPlanet != null) {
			currentPlanet.gameObject.SetActive(false);
		}
		currentPlanet = planets[i];
		currentPlanet.gameObject.SetActive(true);
	}
	private void FillPlanets(List<GameObject> planets) {
		foreach(GameObject planet in planets) {
			this.planets.Add(planet.transform);
		}
	}
}
