/*
 * Shows a frame-rate reading in a Text component, taken from the serialized field or else found on
 * an object named "FPS". The reading refreshes every 60 frames, and the Text is hidden while this
 * component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    private const int syncUpdates = 60;

    [SerializeField]
    private Text fpsCounter;

    private int updatesCount = 0;

    public Text FpsCounter
    {
        get
        {
            if (fpsCounter != null)
                return fpsCounter;

            // The Text is looked up lazily on first use and cached; the field stays null if no
            // such object exists.
            var fpsObject = GameObject.Find("FPS");

            if (fpsObject != null && fpsObject.GetComponent<Text>() != null)
                fpsCounter = fpsObject.GetComponent<Text>();

            return fpsCounter;
        }
    }

    private void OnEnable()
    {
        if (FpsCounter != null)
            FpsCounter.enabled = true;
    }

    private void OnDisable()
    {
        if (FpsCounter != null)
            FpsCounter.enabled = false;
    }

    private void Update()
    {
        // Update reads the field directly, so it only works once OnEnable has run the lookup
        // through the property.
        if (fpsCounter == null)
            return;

        updatesCount++;
        // The value is that single frame's rate, not an average: a 0.016 s frame gives 62.
        var fpsValue = (int)(1f / Time.deltaTime);

        if (updatesCount >= syncUpdates)
        {
            fpsCounter.text = "FPS: " + fpsValue;
            updatesCount = 0;
        }
    }
}
