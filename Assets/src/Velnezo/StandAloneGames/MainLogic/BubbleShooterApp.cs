/*
 * Supplies the bubble shooter's loading screen path, main menu scene and UI settings, asking
 * UiSettingsFactory afresh on each read.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class BubbleShooterApp : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingScreenBubbles"; } }
        public string NameOfMainMenuScene { get { return "MainMenuBubbleShooter"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetBubbleShooterSettings(); } }
    }
}
