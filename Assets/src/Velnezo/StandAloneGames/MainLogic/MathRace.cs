/*
 * Supplies the math race's loading screen path, main menu scene and UI settings, asking
 * UiSettingsFactory afresh on each read.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class MathRace : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingMathRace"; } }
        public string NameOfMainMenuScene { get { return "MainMenuMathRace"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetMathRaceSettings(); } }
    }
}
