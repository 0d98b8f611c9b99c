/*
 * Holds one card's data and its root GameObject, attaches the game logic chosen for that card, and
 * turns template object definitions into entities. Init must run first, because every lookup reads
 * the stored card and GetObject parents new entities under the stored root. Objects are found by
 * group name, then by index inside the group.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.CodeDom;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class LevelFactory : MonoBehaviour
{
    private Card card;
    private GameObject baseGo;

    /// <summary>
    /// Template names that select PairsLogic or RunnerLogic for the matching topic in
    /// ApplyTemplate.
    /// </summary>
    private List<string> pairsTemplates = new List<string> { "536", "810", "822", "824", "831", "832", "833", "835", "840" };
    private List<string> runnerTemplates = new List<string> { "759", "811", "821", "823", "836", "837", "838", "839", "841" };

    public void Init(Card card, GameObject baseGo, ScenariosObject scenario)
    {
        this.card = card;
        this.baseGo = baseGo;
        ApplyTemplate(baseGo, scenario);
    }

    /// <summary>
    /// The app topic picks the logic component, and for two topics the template name narrows the
    /// choice further. A topic or template that matches nothing adds no component, and the card has
    /// no custom logic. A logic that also implements ICardSuccessAlgorithm is handed to the
    /// CardComponent on the same object, which must already be there.
    /// </summary>
    public void ApplyTemplate(GameObject baseGo, ScenariosObject scenario)
    {
        BaseCustomLogic bcl = null;
        switch(GameModel.SettingsWrapper.App.Topic)
        {
            case "weldano":
                if (card.template.name == "890" || card.template.name == "891" || scenario.file == "40656") 
                {
                    bcl = baseGo.AddComponent<WOCCardManager>(); 
                }
                break;
            case "math-kindergarten":
                if(pairsTemplates.Contains(card.template.name))
                {
                    bcl = baseGo.AddComponent<PairsLogic>();
                }
                else if (runnerTemplates.Contains(card.template.name))
                {
                    bcl = baseGo.AddComponent<RunnerLogic>();
                }
                break;
            case "sa:space-shapes":
                bcl = baseGo.AddComponent<SpaceShooterLogic>();
                break;
            case "sa:toy-store":
                bcl = baseGo.AddComponent<Match3GameManager>();
                break;
            case "sa:bubble-shooter":
                bcl = baseGo.AddComponent<BubbleNumberLogic>();
                break;
            case "sa:race":
                bcl = baseGo.AddComponent<MRGameManager>();
                break;
            case "ks:world-of-cats":
                bcl = baseGo.AddComponent<WOCCardManager>();
                break;
            case "sa:bike":
                bcl = baseGo.AddComponent<BikeLogic>();
                break;
        }

        if (bcl != null)
        {
            bcl.Init(this, card.template, scenario);

            if (bcl is ICardSuccessAlgorithm) baseGo.GetComponent<CardComponent>().successAlgorithmComponent = bcl as ICardSuccessAlgorithm;
        }
    }
    
    private ObjectWithStates GetObjectWithStates(string id, int index)
    {
        var templateObject = card.template.objectsGroup.Find(c => c.name == id);
        // An index past the end falls back to the group's last object: with 3 objects, index 5
        // gives objects[2].
        if (templateObject.objects.Count <= index)
        {
            return templateObject.objects.Last();
        }

        return templateObject.objects[index];
    }

    public CustomEntityComponent GetObject(string id, int index = 0)
    {
        var objectWithStates = GetObjectWithStates(id, index);
        return GetObject(objectWithStates, id, baseGo.transform);
    }

    public CustomEntityComponent GetObject(ObjectWithStates objectWithStates, string name, Transform t)
    {
        // Init sets a world z before SetParent, and SetParent keeps world position by default, so
        // the depth order survives parenting.
        var go = new GameObject { name = name};
        var entity = go.AddComponent<CustomEntityComponent>();
        entity.Init(objectWithStates);

        go.transform.SetParent(t);

        return entity;
    }

    public ObjectWithStates GetObjectSettings(string id, int index = 0)
    {
        // Unlike GetObjectWithStates, a missing group returns null here, and the index is not
        // clamped.
        var templateObject = card.template.objectsGroup.Find(o => o.name == id);
        if (templateObject == null)
        {
            return null;
        }
        var objSettigns = templateObject.objects[index];

        return objSettigns;
    }

    public string GetObjectSoundId(string objectId, int objectIndex, int stateIndex = 0)
    {
        var objectWithStates = GetObjectWithStates(objectId, objectIndex);
        // Reads through GetObjectWithStates, so an index past the end uses the group's last
        // object.
        return objectWithStates.states[stateIndex].sound;
    }

    public float GetSoundDuration(string soundId)
    {
        // Length of the clip in seconds, as reported by AudioClip.
        var clip = Holder.ResourceLoader.GetAudio(soundId);
        return clip.length;
    }
}
