using Braredex.Localization;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.GUI
{
    /// <summary>
    /// The main menu's start: prepares the content (the first level of the course) and opens the play button once it is ready;
    /// play plays that level in the language the menu started with.
    /// </summary>
    public class StandaloneMainMenu : MonoBehaviour
    {
        [SerializeField]
        private Button playButton;

        private void Awake()
        {
            var languageOnStart = Localization.CurrentLanguage;
            var content = StandaloneMainStorage.Instance.ContentController;
            playButton.interactable = false;
            playButton.onClick.AddListener(() => content.CheckContentAndPlay(languageOnStart));
            content.ContentIsReady += OnContentIsReady;
            content.PrepareContent();
        }

        private void OnContentIsReady()
        {
            StandaloneMainStorage.Instance.ContentController.ContentIsReady -= OnContentIsReady;
            if (playButton) playButton.interactable = true;
        }
    }
}
