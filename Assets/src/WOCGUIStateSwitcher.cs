/*
 * Shows the map GUI on the map scene and the level GUI on the Level scene, hiding the other and
 * initialising the one shown; any other scene name changes neither.
 */
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// This class switches the canvas depending on the loaded scene.
/// </summary>
public class WOCGUIStateSwitcher : GUIStateSwitcher
{
    [UnityEngine.SerializeField]
    private WOCLevelGUI levelGUI;

    [UnityEngine.SerializeField]
    private WOCMapGUI mapGUI;

    protected override void Awake()
    {
        // Survives scene loads, so the same instance and its GUI references remain available for
        // later switches.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        SwitchState();
    }

    public override void SwitchState(bool isContinuous = false)
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "WorldOfCatsMap":
                mapGUI.gameObject.SetActive(true);
                mapGUI.Init();
                levelGUI.gameObject.SetActive(false);
                break;

            case "Level":
                mapGUI.gameObject.SetActive(false);
                levelGUI.gameObject.SetActive(true);
                levelGUI.Init();
                break;
        }
    }
}
