/*
 * Scrolls a background part downward in an endless loop. Init clones the part, and the clone rides
 * one content height above the original, so both slide down together by exactly one height over
 * fifty seconds. Once the time is used up, the counter resets and the next frame's Lerp at zero
 * snaps both back to the start. Nothing moves while the logic is paused.
 */
using UnityEngine;

public class BackgroundMovement : BaseComponent {
	private Transform currentPart;
	private Transform nextPart;
	private Vector3 startPosition;
	private Vector3 endPosition;
	private Vector3 offset;
	private float accumulatedTime;
	private float moveTime;
	private BaseCustomLogic logic;
	public void Init(Transform part, BaseCustomLogic logic) {
		this.logic = logic;
		currentPart = part;
		nextPart = Instantiate(part);
		nextPart.parent = currentPart.parent;
		startPosition = currentPart.localPosition;
		SwfWrapper wrapper = currentPart.gameObject.GetComponent<SwfWrapper>();
		// The offset equals the content height, so endPosition is one tile below the start and the
		// clone then sits where the original began.
		offset = new Vector3(0, wrapper.ContentRect.height, 0);
		endPosition = startPosition - offset;
		moveTime = 50f;
	}
	private void Start() {
		nextPart.localPosition = currentPart.localPosition + offset;
	}
	private void Update() {
		if (logic.Paused) {
			return;
		}
		if (accumulatedTime < moveTime) {
			Vector3 position = Vector3.Lerp(startPosition, endPosition, accumulatedTime / moveTime);
			currentPart.localPosition = position;
			nextPart.localPosition = position + offset;
			accumulatedTime += Time.deltaTime;
		} else {
            accumulatedTime = 0f;
		}
	}
}
