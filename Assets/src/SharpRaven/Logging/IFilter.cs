/*
 * A filter that maps an input string to an output string.
 */
namespace SharpRaven.Logging
{
    public interface IFilter
    {
        string Filter(string input);
    }
}
