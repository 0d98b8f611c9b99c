/*
 * Per-game settings for standalone mode: the loading screen path, the main menu scene name and the
 * UI settings.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames
{
    public interface IStandaloneStrategy
    {
        string LoadingScreenPath { get; }
        string NameOfMainMenuScene { get; }
        UiSettingsStorage UiSettingsStorage { get; }
    }
}
