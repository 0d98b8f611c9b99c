/*
 * Holds layout, text and sound defaults for a scenario, some of which can be replaced from the
 * scenario's jVars. The constructor converts the jVars into ScenarioSettings. It then passes each
 * of six position lists, together with its matching Vector3 field by reference, to
 * TryParseNewPosition. The tap text, background and animated back effect positions have no such
 * override here.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class WOCSettings {

    public ScenarioSettings scenarioSettings;

    public Color tapTextColor = Color.white;
    public float tapTextSize = 4f;
    public string tapTextString = "Tap to continue...";
    /// <summary>
    /// The z values give each entity its own depth, ranging from 0 for the background to -26 for
    /// the fact text.
    /// </summary>
    public Vector3 tapTextPosition = new Vector3(400f, -270f, -20f);
    public Vector3 tapEntityPosition = new Vector3(0f, 0f, -5f);

    public Color factTextColor = Color.white;
    public float factTextSize = 5f;
    public int fontTextSize = 55;
    public Vector3 factTextPosition = new Vector3(0f, -220f, -26f);

    public Vector3 photoEntityPosition = new Vector3(0f, 0f, -12f);
    public Vector3 completeEffectPosition = new Vector3(0f, 0f, -15f);
    public Vector3 backgroundPosition = new Vector3(0f, 0f, 0f);
    public Vector3 animatedBackEffectPosition = new Vector3(0f, 0f, -2f);
    public Vector3 topIdleEntityPosition = new Vector3(0f, 0f, -10f);
    public Vector3 backIdleEntityPosition = new Vector3(0f, 0f, -4f);

    public string factSoundName = "factSound";

    public WOCSettings(ScenariosObject scenario) {
        // A null conversion result is replaced with a new ScenarioSettings, so scenarioSettings is
        // never null after this line.
        scenarioSettings = ScenarioParamsConverter.ConvertJVars<ScenarioSettings>(scenario.jVars) ?? new ScenarioSettings();
        TryParseNewPosition(scenarioSettings.factTextPosition, ref factTextPosition);
        TryParseNewPosition(scenarioSettings.photoEntityPosition, ref photoEntityPosition);
        TryParseNewPosition(scenarioSettings.completeEffectPosition, ref completeEffectPosition);
        TryParseNewPosition(scenarioSettings.topIdleEntityPosition, ref topIdleEntityPosition);
        TryParseNewPosition(scenarioSettings.backIdleEntityPosition, ref backIdleEntityPosition);
        TryParseNewPosition(scenarioSettings.tapEntityPosition, ref tapEntityPosition);
    }

    /// <summary>
    /// Target shape for the jVars conversion: each position is a list of floats, and factText
    /// defaults to an empty string.
    /// </summary>
    public class ScenarioSettings {
        public List<float> factTextPosition;
        public List<float> photoEntityPosition;
        public List<float> completeEffectPosition;
        public List<float> topIdleEntityPosition;
        public List<float> backIdleEntityPosition;
        public List<float> tapEntityPosition;
        public string factText = string.Empty;
    }
}
