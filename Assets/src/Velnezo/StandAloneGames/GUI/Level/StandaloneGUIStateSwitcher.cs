using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Velnezo.StandAloneGames.GUI.Level
{
    /// <summary>
    /// The switcher of the StandaloneGUI scene: in StandaloneLevel it starts the level GUI; in the
    /// main menu and Init the level GUI stays asleep (it puts itself to sleep on start and on exit).
    /// The first switch waits a frame, so the level GUI has started (and slept) before Init wakes it.
    /// </summary>
    public class StandaloneGUIStateSwitcher : GUIStateSwitcher
    {
        [SerializeField]
        private StandaloneLevelGUI levelGUI;

        protected override void Awake()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(SwitchStateNextFrame());
        }

        private IEnumerator SwitchStateNextFrame()
        {
            yield return null;
            SwitchState();
        }

        public override void SwitchState(bool isContinuous = false)
        {
            if (SceneManager.GetActiveScene().name == "StandaloneLevel")
            {
                levelGUI.Init(isContinuous);
            }
        }
    }
}
