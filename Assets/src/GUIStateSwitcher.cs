/*
 * Keeps one persistent GUI root across scene loads. Whenever SwitchState is called, it shows the
 * map panel, the level panel or neither, according to the active scene's name. The level panel is
 * initialised each time the Level scene is entered, with isContinuous passed through.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIStateSwitcher : MonoBehaviour
{
    [SerializeField]
    private LevelGUI level;
    [SerializeField]
    private GameObject map;
    [SerializeField]
    private GameObject common;
    [SerializeField]
    private RectTransform weldano;

    protected virtual void Awake()
    {
        // Because the object survives scene changes, SwitchState must be called again after each
        // load to match the new scene; Awake runs it once for the starting scene.
        DontDestroyOnLoad(gameObject);
        common.SetActive(true);
        SwitchState();
    }

    public virtual void SwitchState(bool isContinuous = false)
    {
        // Scene names other than these three leave every panel as it was.
        switch (SceneManager.GetActiveScene().name)
        {
            case "Map":
                {
                    weldano.gameObject.SetActive(true);

                    common.SetActive(true);
                    map.SetActive(true);
                    level.gameObject.SetActive(false);

                    break;
                }
            case "Level":
                {
                    weldano.gameObject.SetActive(true);
                    map.SetActive(false);
                    // The panel is activated before Init so that LevelGUI's OnEnable subscriptions
                    // to LevelLogic exist when Init runs.
                    level.gameObject.SetActive(true);
                    level.Init(isContinuous);
                    break;
                }
            case "PaywallABC":
                {
                    // The paywall hides both the map and level panels and leaves common unchanged.
                    weldano.gameObject.SetActive(false);
                    map.SetActive(false);
                    level.gameObject.SetActive(false);
                    break;
                }
            }
    }
}
