/*
 * The priority numbers are explicit; ForcedPriority at 10 is the smallest, and ChapterPlayed at
 * 199 sits just under Chapter at 200.
 */
namespace Braredex.Network.ContentUpdater
{
    public enum TransactionPriority
    {
        ForcedPriority = 10,
        CourseUpdatingPriority = 100,
        ChapterPlayedUpdatingPriority = 199,
        ChapterUpdatingPriority = 200,
        LevelsUpdatingCommonPriority = 1000,
    }
}
