/*
 * Wires a chapter's level buttons on the map. On Awake it takes the chapter at chapterId from the
 * map manager and gives each responder the id of the main level at the same index, so the chapter
 * needs at least as many main levels as there are responders. A click, ignored while input is
 * blocked, clears chapter resources, lifts the map's input block, stores the id as the last played
 * level and loads the Level scene.
 */
using Velnezo.StandAloneGames.MainLogic;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script operates the levels on the World of Cats map.
/// </summary>
public class WOCLevelIconsHolder : MonoBehaviour
{
    public int chapterId;
    public List<MapButtonResponder> buttonResponders = new List<MapButtonResponder>();

    private Chapter chapter;

    private void Awake()
    {
        chapter = WOCMapManager.Instance.GetChapterInfoByIndex(chapterId);

        SetUpLevelIcons();
    }

    private void Start()
    {
    }

    private void SetUpLevelIcons()
    {
        for (int i = 0; i < buttonResponders.Count; i++)
        {
            MapButtonResponder link = buttonResponders[i];
            link.buttonID = chapter.mainLevels[i].id;

            link.onMouseClick += OnLevelClick;
        }

        GameObject helpQuad = GameObject.Find("HelpQuad");
        if (helpQuad != null)
        {
            WOCMapGUI map = FindObjectOfType<WOCMapGUI>();
            if (map != null)
            {
                map.helpQuad = helpQuad;
            }

            // The map GUI gets a reference to the help quad before it is hidden.
            helpQuad.SetActive(false);
        }
        SceneLoader.Destroy();
    }

    /// <summary>
    /// Loads the specified level scene
    /// </summary>
    /// <param name="obj"></param>
    private void OnLevelClick(string obj)
    {
        if ((InputBlocker.Instance != null) && (InputBlocker.Instance.Blocked))
        {
            return;
        }

        Holder.ResourceLoader.Clear(LoadBase.ResourceContext.Chapter);
        
        if (InputBlocker.Instance != null)
        {
            InputBlocker.Instance.SetBlockedState(false, typeof(MapLogic));
        }
        GameModel.Player.LastLevelPlayedId = obj;
        SceneLoader.Instance.LoadScene("Level", "WOCGUI", false);
    }
}
