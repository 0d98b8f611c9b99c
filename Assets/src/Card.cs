/*
 * Serializable card data: skin, template, optional custom layer, question text and sound,
 * auto-advance and tutorial settings, success algorithm, card objects and scenarios.
 */
using System.Collections.Generic;

[System.Serializable]
public class Card
{
    public string id;
    public uint timestamp;
    public Skin skin;
    public Template template;
    public Layer customLayer;
    public string questionMainText;
    public string questionSoundId;
    public bool isAutoNext;
    public int failsCountToAutoReload;
    public bool isContinuousCard;
    public bool isAutoStartTutorial;
    public string tutorialLogic;
    public List<Entity> cardObjects;
    public bool isTutorialUsed;
    public CardsObjectSuccessAlgorithm algorithm;
    public string successAlgorithmScript;
    public List<ScenariosObject> scenarios;

    public Layer CurrentLayer
    {
        get
        {
            // The custom layer is used only when it exists and has a non-empty id; otherwise the
            // skin's background layer is used, so skin must then be set.
            return customLayer != null && !string.IsNullOrEmpty(customLayer.id) ? customLayer : skin.backgroundLayer;
        }
    }
}
