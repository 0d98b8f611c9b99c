/*
 * Coroutine timer that waits a given number of seconds of unpaused game time. Each Count call
 * restarts the count, and time spent paused is not added, so callers yield on Count to delay an
 * action by game time only.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CustomGameTimer {
	private bool isActive;
	private float accumulatedTime;
	private float currentDelay;
	private BaseCustomLogic gameLogic;
    public CustomGameTimer(BaseCustomLogic logic) {
        this.gameLogic = logic;
    }
	public void StartCount(float delay) {
		accumulatedTime = 0;
		currentDelay = delay;
		isActive = true;
	}
	
	private void StopCount() {
		isActive = false;
	}
	public IEnumerator Count(float delay) {
		StartCount(delay);
		while (!isActive || gameLogic.Paused) {
			yield return null;
		}
		while (accumulatedTime < currentDelay) {
			if (!gameLogic.Paused) {
				accumulatedTime += Time.deltaTime;
			}
			yield return null;
		}
		isActive = false;
		yield return null;
	}
}
