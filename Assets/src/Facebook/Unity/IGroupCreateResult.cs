/*
 * The result of creating a group, which adds the group's id.
 */
using Facebook.Unity;

namespace Facebook.Unity
{
    public interface IGroupCreateResult : IResult
    {
        string GroupId { get; }
    }
}
