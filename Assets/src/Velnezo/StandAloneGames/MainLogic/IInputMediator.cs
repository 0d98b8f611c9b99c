/*
 * Exposes a settable starting element index.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    public interface IInputMediator
    {
        int StartElementIndex { get; set; }
    }
}
