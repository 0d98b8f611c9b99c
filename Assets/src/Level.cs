/*
 * Serializable level content: templates, cards, file dictionaries and background sound ids.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Level
{
    public string id;
    public uint timestamp;
    public string iconId;

    [SerializeField]
    public List<Template> templates = new List<Template>();

    public List<Card> cards;
    public Dictionary<string, FileObject> neededFiles;
    public Dictionary<string, FileObject> files;
    public List<string> backgroundSoundIds;

    /// <summary>
    /// Returns true as soon as one card is continuous, and false for an empty list.
    /// </summary>
    public bool IsContinuous()
    {
        bool isContinuous = false;
        foreach (Card card in cards)
        {
            if(card.isContinuousCard)
            {
                isContinuous = true;
                break;
            }
        }
        return isContinuous;
    }
}
