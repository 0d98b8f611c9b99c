/*
 * A tutorial switch with a settable on flag and a reset call.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    /// <summary>
    /// Interface for case of turning on/off tutorial
    /// </summary>
    public interface IStandaloneTutorial
    {
        bool IsTutorialOn { get; set; }
        void ResetTutorial();
    }
}
