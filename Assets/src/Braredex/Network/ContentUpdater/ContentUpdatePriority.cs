/*
 * The values are explicit, so their order comes from the numbers, not from declaration; immediate
 * levels at 2000 exceed common levels at 1000.
 */
namespace Braredex.Network.ContentUpdater
{
    public enum ContentUpdatePriority
    {
        CourseUpdatingPriority = 100,
        ChapterUpdatingPriority = 200,
        LevelsUpdatingImmediatePriority = 2000,
        LevelsUpdatingCommonPriority = 1000,
    }
}
