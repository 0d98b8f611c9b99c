/*
 * Turns each Escape press into one back action, chosen by priority: close an open modal, else hide
 * the web view, else act on the active scene's name.
 */
using System.Diagnostics;
using Velnezo.StandAloneGames;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour
{
    [SerializeField]
    private LevelGUI levelGui;

    private bool isPressed = false;

    public void Update()
    {
        // isPressed latches the key so that holding Escape fires only once; the latch clears only
        // after the key is released.
        if (!isPressed && Input.GetKey(KeyCode.Escape))
        {
            isPressed = true;

            CheckWhichLevelToLoad();
        }
        else if (isPressed && !Input.GetKey(KeyCode.Escape))
        {
            isPressed = false;
        }
    }

    private void CheckWhichLevelToLoad()
    {
        if (ModalManager.Instance.HasModalOpened())
        {
            ModalManager.Instance.HideModal();
            return;
        }

        if (NativeTools.IsWebViewActive)
        {
            NativeTools.HideWebView();
            return;
        }

        switch (SceneManager.GetActiveScene().name)
        {
            case "Map":
                // On the map, Escape opens the exit modal and passes CloseApp as its callback.
                ModalManager.Instance.ShowExitModal(CloseApp);
                break;
            case "Level":
                // Back is forwarded only while the level GUI object is active; any other scene
                // name falls through and does nothing.
                if (levelGui.gameObject.activeSelf)
                    levelGui.OnBackButton();
                break;
            case "PaywallABC":
                SceneLoader.Instance.LoadScene("Map", "GUI");
                break;
        }
    }

    private void CloseApp()
    {
        // Terminates the current process at once.
        Process.GetCurrentProcess().Kill();
    }
}
