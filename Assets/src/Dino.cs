/*
 * A memory tile that opens on tap, shows its number text and reports to PairsLogic; on a mismatch
 * it closes again, and on a match it plays a success animation and deactivates itself. The static
 * count is shared by all tiles and allows at most two open tiles until a Close or Finish coroutine
 * resets it. Each animation step waits while the SwfWrapper is playing or the level is paused, so
 * a pause freezes the sequence partway through.
 */
using UnityEngine;
using System.Collections;

public class Dino : MonoBehaviour {

    public string text;
    /// <summary>
    /// Static, so it counts open tiles across every Dino. Each tile's Start sets it back to 0.
    /// </summary>
    private static int count = 0;
    private CustomEntityComponent entity;
    private bool paused;

    private void Start()
    {
        count = 0;
        NotificationCenter.Instance.AddObserver(this, OnTap, NotificationName.ON_TAP);
        LevelLogic.Instance.onLevelStateChanged += OnLevelStateChanged;
    }

    private void OnDestroy()
    {
        LevelLogic.Instance.onLevelStateChanged -= OnLevelStateChanged;
    }

    private void OnLevelStateChanged(LevelState state)
    {
        if (state == LevelState.CardPlaying)
        {
            paused = false;
        }
        if (state == LevelState.CardPaused)
        {
            paused = true;
        }
    }

    private void OnTap(Notification obj)
    {
        // Every tile observes ON_TAP, so a tile acts only when the sender is its own object and
        // fewer than two tiles are open.
        if (obj.sender.gameObject != gameObject || count == 2)
            return;
        count++;
        entity = obj.sender.gameObject.GetComponent<CustomEntityComponent>();
        StartCoroutine(Open(entity));
    }

    private IEnumerator Open(CustomEntityComponent entity)
    {
        // Stops repeated taps on a tile that is already open. Only cor_Close turns touch back on;
        // a finished tile stays untouchable.
        GetComponent<TouchComponent>().enabled = false;
        entity.SetState("back_on_right_tap", WrapMode.Once, false, true);
        SwfWrapper swfwrapper = entity.gameObject.GetComponent<SwfWrapper>();

        swfwrapper.SetText(text);

        // Waits frame by frame until the opening animation ends and the level is not paused, and
        // only then switches to the looping front state.
        while (swfwrapper.IsPlaying || paused)
            yield return null;
        entity.SetState("front_after_right_tap", WrapMode.Loop, false, true);
        swfwrapper.SetText(text);
 
        // In the tutorial, a tap only advances the tutorial steps and never goes through pair
        // matching.
        if (PairsLogic.Instance.tutorialOn)
        {
            PairsLogic.Instance.tutorial.onDinoTap();
        }
        else
        {
            PairsLogic.Instance.AddDino(this);
            PairsLogic.Instance.Check();
        }
    }

    private IEnumerator cor_Close()
    {
        GetComponent<TouchComponent>().enabled = false;
        SwfWrapper swfwrapper = entity.gameObject.GetComponent<SwfWrapper>();
        entity.SetState("back_on_wrong_tap", WrapMode.Once, false, true);
        swfwrapper.SetText(text);

        while (swfwrapper.IsPlaying || paused)
            yield return null;

        entity.SetState("back_idle", WrapMode.Loop, false, true);
        swfwrapper.SetText(text);

        // Both closing tiles report to Remove, and PairsLogic clears its lists once the second one
        // arrives.
        PairsLogic.Instance.Remove(this);
        count = 0;
        GetComponent<TouchComponent>().enabled = true;
    }

    private IEnumerator cor_Finish()
    {
        entity.SetState("front_on_tap_success", WrapMode.Once, false, true);
        SwfWrapper swfwrapper = entity.gameObject.GetComponent<SwfWrapper>();

        swfwrapper.SetText(text);

        while (swfwrapper.IsPlaying || paused)
            yield return null;

        // Deactivating the tile takes it out of the FindObjectsOfType search in ChackGameComplete,
        // which returns only active objects.
        gameObject.SetActive(false);
        count = 0;
        // While tutorialOn is still true, the first finished tutorial tile calls StartGame, which
        // sets tutorialOn to false. The second tutorial tile then takes the ChackGameComplete
        // path, which finds the newly created tiles and so does not end the card.
        if (PairsLogic.Instance.tutorialOn)
        {
            PairsLogic.Instance.StartGame();
        }
        else
        {
            PairsLogic.Instance.ChackGameComplete();
        }
    }

    public void SetText(string newText)
    {
        text = newText;
    }

    internal void Finish()
    {
        StartCoroutine(cor_Finish());
        Vector3 pos = this.gameObject.transform.localPosition;
        // Moves the tile to z = -6, nearer than every field tile (z = -3 minus the row index, down
        // to -5), so its success animation draws on top of the others.
        this.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, -6);
    }


    internal void Close()
    {
        StartCoroutine(cor_Close());
    }
}
