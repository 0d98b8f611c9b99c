/*
 * Supplies the World of Cats loading screen path, its WorldOfCatsMap main menu scene and UI
 * settings; this is the app picked for the ks:world-of-cats topic.
 */
using Velnezo.StandAloneGames.Model;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class WorldOfCatsApp : IStandaloneStrategy
    {
        public string LoadingScreenPath { get { return "_resources/loading/StandaloneLoadingScreenWOC"; } }
        public string NameOfMainMenuScene { get { return "WorldOfCatsMap"; } }
        public UiSettingsStorage UiSettingsStorage { get { return UiSettingsFactory.GetToyStoreSettings(); } }
    }
}
