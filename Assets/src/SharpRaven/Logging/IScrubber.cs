/*
 * A string scrubber that maps an input string to a scrubbed one.
 */
namespace SharpRaven.Logging
{
    public interface IScrubber
    {
        string Scrub(string input);
    }
}
