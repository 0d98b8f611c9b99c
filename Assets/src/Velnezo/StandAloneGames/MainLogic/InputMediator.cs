/*
 * Holds a settable start element index as the input mediator's only data, with no check on its
 * range.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    public class InputMediator : IInputMediator
    {
        public int StartElementIndex { get; set; }
    }
}
