/*
 * Carries nothing; it only fills the type parameter of SettingsPanel's IPanel.
 */
namespace Velnezo.StandAloneGames.GUI.Settigns
{
    public class SettingsData
    {
    }
}
