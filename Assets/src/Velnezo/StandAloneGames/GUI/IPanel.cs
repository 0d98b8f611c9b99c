/*
 * A UI panel contract that shows a given object of type T and can hide.
 */
namespace Velnezo.StandAloneGames.GUI
{
    /// <summary>
    /// Common panel behaviour
    /// </summary>
    /// <typeparam name="T">Class that wills be represented</typeparam>
    public interface IPanel<T> where T : class
    {
        void Show(T target);
        void Hide();
    }
}
