/*
 * Keeps the queue of content items still to download and decides which comes next. Init builds the
 * queue from a dispatch: a course item when the map says the course needs updating, otherwise
 * outdated or partial chapters plus level files that are missing or listed for update. Each
 * GetNextItem call first removes the item just finished, expanding a course into its chapters and
 * a chapter into its levels. It then re-ranks priorities around the player's last played chapter,
 * sorts, and returns the head without removing it. ForceDownloadLevel lifts a queued level, or
 * adds one, at ForcedPriority.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Braredex.Network.ContentUpdater
{
    [Serializable]
    public class ContentPriorityHolder
    {
        /// <summary>
        /// An item stays here until it is handed back through GetNextItem(item). Calls without an
        /// argument keep returning the same head.
        /// </summary>
        private List<ContentItem> contentItemsToLoad = new List<ContentItem>();

        public bool ForceDownloadLevel(string id)
        {      
            // An already queued level is only raised to ForcedPriority; it is not added a second
            // time.
            var contentForForceDonwload = contentItemsToLoad.Find(t => t.contentType == ContentType.Level && t.id == id);
            
            if (contentForForceDonwload == null)
            {
                var lvl = GameModel.Map.course.GetLevelById(id);
                // A level that is not downloadable is refused with false and is not queued.
                if (!lvl.IsDownloadable)
                {
                    return false;
                }
                contentItemsToLoad.Add(new ContentItem(ContentType.Level, lvl, TransactionPriority.ForcedPriority));
            }
            else
            {
                contentForForceDonwload.Priority = TransactionPriority.ForcedPriority;
            }

            return true;
        }

        public void Init(DispatchJsonObject jsonObject)
        {
            // Replaces the whole queue, so forced requests made before a new dispatch are lost.
            contentItemsToLoad = new List<ContentItem>();
            if (GameModel.Map.IsNeedUpdateCource(jsonObject.course))
            {
                contentItemsToLoad.Add(new ContentItem(ContentType.Course, jsonObject.course, TransactionPriority.CourseUpdatingPriority));
            }
            else
            {
                FormLoadingOrderForExistingCource();
            }
        }

        private void FormLoadingOrderForExistingCource()
        {
            foreach (Chapter chapter in GameModel.Map.course.chapters)
            {
                // Outdated or partial chapters are queued whole, and their levels get queued
                // later, when ChapterRecieved expands the finished chapter.
                if (!chapter.isLatestVersion || !chapter.isFullChapter)
                {
                    if (chapter.IsDownloadable)
                    {
                        contentItemsToLoad.Add(new ContentItem(ContentType.Chapter, chapter, TransactionPriority.ChapterUpdatingPriority));
                    }
                }
                else
                {
                    List<LevelHeader> allLevels = chapter.GetAllLevels();
                    foreach (LevelHeader level in allLevels)
                    {
                        // A level with missing JSON that is not downloadable falls through to the
                        // next branch, and is queued only if it is listed for update.
                        if (level.IsDownloadable && !Holder.Storage.CheckJsonExists(level.filename))
                        {
                            // Levels of the last played chapter, and the first main level of every
                            // chapter, get the higher ChapterUpdatingPriority.
                            if (GameModel.Player.LastChapterPlayedId == chapter.id || chapter.mainLevels[0].id == level.id)
                            {
                                contentItemsToLoad.Add(new ContentItem(ContentType.Level, level, TransactionPriority.ChapterUpdatingPriority));
                            }
                            else
                            {
                                contentItemsToLoad.Add(new ContentItem(ContentType.Level, level, TransactionPriority.LevelsUpdatingCommonPriority));
                            }
                        }
                        else if (GameModel.Map.levelsForUpdate.Contains(level.id))
                        {
                            contentItemsToLoad.Add(new ContentItem(ContentType.Level, level, TransactionPriority.ChapterPlayedUpdatingPriority));
                        }
                    }
                }
            }
        }

        public ContentItem GetNextItem(ContentItem item = null)
        {
            if (item != null)
            {
                // Removing and expanding the finished item must happen before re-ranking, so that
                // newly added chapters and levels are ranked too.
                ContentLoaded(item);
            }

            ReorderPrioritiesIfUserChangeChapter();
            return GetNextTransaction();
        }

        /// <summary>
        /// Level items in the last played chapter move to ChapterPlayedUpdatingPriority unless
        /// forced, and levels elsewhere at that priority drop to ChapterUpdatingPriority. Chapter
        /// items are re-ranked by the last played chapter id alone. Course items are never changed.
        /// Level items are left as they are when the last played chapter is not found.
        /// </summary>
        private void ReorderPrioritiesIfUserChangeChapter()
        {
            if (GameModel.Map.course == null)
            {
                return;
            }

            Chapter latestChapter = GameModel.Map.course.GetChapter(GameModel.Player.LastChapterPlayedId);

            foreach (ContentItem contentItem in contentItemsToLoad)
            {
                if (latestChapter != null && contentItem.contentType == ContentType.Level)
                {
                    if (latestChapter.ContainsLevel(contentItem.id) && contentItem.Priority != TransactionPriority.ForcedPriority)
                    {
                        contentItem.Priority = TransactionPriority.ChapterPlayedUpdatingPriority;
                    }
                    else if (contentItem.Priority == TransactionPriority.ChapterPlayedUpdatingPriority)
                    {
                        contentItem.Priority = TransactionPriority.ChapterUpdatingPriority;
                    }
                }
                else if (contentItem.contentType == ContentType.Chapter)
                {
                    if (contentItem.id == GameModel.Player.LastChapterPlayedId)
                    {
                        contentItem.Priority = TransactionPriority.ChapterPlayedUpdatingPriority;
                    }
                    else
                    {
                        contentItem.Priority = TransactionPriority.ChapterUpdatingPriority;
                    }
                }
            }
        }

        private void ContentLoaded(ContentItem item)
        {
            switch (item.contentType)
            {
                case ContentType.Course:
                    CourceRecieved(item.id);
                    break;
                case ContentType.Chapter:
                    ChapterRecieved(item.id);
                    break;
                case ContentType.Level:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Remove takes out the first matching entry after any child items have been added.
            contentItemsToLoad.Remove(item);
        }

        /// <summary>
        /// Ignores courseId and queues every chapter of the course now in GameModel.Map, whatever
        /// its version.
        /// </summary>
        private void CourceRecieved(string courseId)
        {
            Course course = GameModel.Map.course;
            foreach (Chapter chapter in course.chapters)
            {
                if (GameModel.Player.LastChapterPlayedId == chapter.id)
                {
                    contentItemsToLoad.Add(new ContentItem(ContentType.Chapter, chapter, TransactionPriority.ChapterPlayedUpdatingPriority));
                }
                else
                {
                    contentItemsToLoad.Add(new ContentItem(ContentType.Chapter, chapter, TransactionPriority.ChapterUpdatingPriority));
                }
            }
        }

        private void ChapterRecieved(string chapterId)
        {
            Chapter parceChapter = GameModel.Map.course.GetChapter(chapterId);
            List<LevelHeader> allLevels = parceChapter.GetAllLevels();

            foreach (LevelHeader levelHeader in allLevels)
            {
                // Levels of the active chapter, and the first level of any chapter, are queued
                // only when their JSON is missing or they are listed for update.
                if (IsActicveChapter(parceChapter) || IsFirstLevelInChater(levelHeader, parceChapter))
                {                               
                    if (!Holder.Storage.CheckJsonExists(levelHeader.filename))
                    {
                        contentItemsToLoad.Add(new ContentItem(ContentType.Level, levelHeader, TransactionPriority.ChapterUpdatingPriority));
                    }
                    else if (GameModel.Map.levelsForUpdate.Contains(levelHeader.id))
                    {
                        contentItemsToLoad.Add(new ContentItem(ContentType.Level, levelHeader, TransactionPriority.ChapterUpdatingPriority));
                    }
                }
                else
                {
                    // All other levels are queued at the lowest level priority, even if their JSON
                    // already exists.
                    contentItemsToLoad.Add(new ContentItem(ContentType.Level, levelHeader, TransactionPriority.LevelsUpdatingCommonPriority));
                }
            }
        }

        private bool IsFirstLevelInChater(LevelHeader levelHeader, Chapter parceChapter)
        {
            // Requires the chapter to have at least one main level, or indexing [0] throws.
            return levelHeader.id == parceChapter.mainLevels[0].id;
        }

        private bool IsActicveChapter(Chapter parceChapter)
        {
            return parceChapter.id == GameModel.Player.LastChapterPlayedId;
        }

        public ContentItem GetNextTransaction()
        {
            // Ascending by Priority, so the lowest value comes first. Ties go to the higher
            // ContentType value, and because OrderBy is stable, remaining ties keep queue order.
            // The sorted list replaces the queue.
            contentItemsToLoad = contentItemsToLoad.OrderBy(c => c.Priority).ThenByDescending(c2 => c2.contentType).ToList();
            // Null when the queue is empty.
            ContentItem item = contentItemsToLoad.FirstOrDefault();

            return item;
        }
    }
}
