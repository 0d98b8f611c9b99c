/*
 * The pages of a scrolling panel; WeldanoPage is 0 and the default.
 */
namespace Velnezo.StandAloneGames.GUI.Scroll
{
	public enum PanelStates
	{
		WeldanoPage,
		Settings,
		Secure
	}
}
