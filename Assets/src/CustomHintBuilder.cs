/*
 * Creates a tutorial hint from a template object. The entity is placed at a fixed spot, put in a
 * looping state without its own sound, and given a text looked up by key. The object's first-state
 * sound is then played through the card's CardComponent. Init must supply the LevelFactory before
 * BuildHint is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomHintBuilder : MonoBehaviour
{
    private LevelFactory levelFactory;
    private Dictionary<string, string> texts = new Dictionary<string, string>(); 
    private Vector3 position = new Vector3(0f, 266f, -50f);
    
    public void Init(LevelFactory levelFactory, Dictionary<string, string> texts)
    {
        this.levelFactory = levelFactory;
        this.texts = texts ?? new Dictionary<string, string>();
    }

    public string GetTextByIndex(string textIndex)
    {
        if (texts.ContainsKey(textIndex))
        {
            return texts[textIndex];
        }

        // Returns null instead of throwing, and BuildHint passes that null on to SetText.
        Debug.LogError("TUTORIAL TEXT FOR CURRENT LOCALE MISSING");
        return null;
    }

    public CustomEntityComponent BuildHint(string objName, int objIndex, string textIndex, string state = "default_0")
    {
        CustomEntityComponent hint = levelFactory.GetObject(objName, objIndex);
        string text = GetTextByIndex(textIndex);
        string soundId = levelFactory.GetObjectSoundId(objName, objIndex, 0);
        CardComponent cc = levelFactory.gameObject.GetComponent<CardComponent>();

        // This local position replaces the z that CustomEntityComponent.Init assigned, so hints
        // sit at local z -50 whatever their creation order.
        hint.transform.localPosition = position;
        hint.SetState(state, WrapMode.Loop, isPlayImmediatly: true, 
            isPlayFromRandomFrame: false, playSound:false);
        hint.wrapper.SetText(text);
        cc.PlayCustomQuestionSound(soundId);

        return hint;
    }
}
