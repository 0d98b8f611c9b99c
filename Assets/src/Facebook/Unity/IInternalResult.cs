/*
 * An internal result that adds the callback id and is visible only inside its assembly.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
