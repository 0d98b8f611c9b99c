/*
 * Supplies the bike game's loading screen path, main menu scene and UI settings, asking
 * UiSettingsFactory afresh on each read.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class MathBikeApp : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingScreenBike"; } }
        public string NameOfMainMenuScene { get { return "MainMenuBike"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetBikeSettings(); } }		
    }
}
