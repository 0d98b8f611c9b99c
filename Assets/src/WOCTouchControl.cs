/*
 * Receives touch callbacks for a card and turns each finished touch into a tap on the parent's
 * WOCCardManager. Every callback is ignored while that manager has input disabled. Touch positions
 * are converted to world space with the main camera and tracked from begin through move.
 */
using UnityEngine;

public class WOCTouchControl : PlayableComponent, ITouchResponsable {

    private WOCCardManager gameManager;
    private Vector3 lastPosition;
    private Vector3 currentPosition;

    void Awake() {
        // The parent object must carry a WOCCardManager; the reference is fetched once here.
        gameManager = gameObject.transform.parent.GetComponent<WOCCardManager>();
    }

    bool IsInputEnabled() {
        return gameManager.InputEnabled;
    }

    public void OnTouchBeginAction(Vector2 position) {
        if (!IsInputEnabled())
            return;

        lastPosition = Camera.main.ScreenToWorldPoint(position);
        currentPosition = lastPosition;
    }

    public void OnTouchAction(Vector2 position) {
        if (!IsInputEnabled())
            return;

        currentPosition = Camera.main.ScreenToWorldPoint(position);
        if (currentPosition == lastPosition)
            return;

        lastPosition = currentPosition;
    }

    public void OnTouchEndedAction(bool fromHiding, Vector2 position) {
        if (!IsInputEnabled())
            return;

        // Every ended touch counts as a tap, whatever the movement or the fromHiding flag.
        gameManager.ProcessTap();
    }
}
