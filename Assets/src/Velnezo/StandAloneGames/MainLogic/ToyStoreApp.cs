/*
 * Supplies the toy store's loading screen path, main menu scene and UI settings, asking
 * UiSettingsFactory afresh on each read.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class ToyStoreApp : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingScreenToys"; } }
        public string NameOfMainMenuScene { get { return "MainMenuToyStore"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetToyStoreSettings(); } }
    }
}
