/*
 * Supplies the space shapes game's loading screen path, main menu scene and UI settings, asking
 * UiSettingsFactory afresh on each read.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class SpaceShapesApp : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingScreenSpace"; } }
        public string NameOfMainMenuScene { get { return "MainMenuSpaceShapes"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetSpaceShapesSettings(); } }
    }
}
