/*
 * Describes one course chapter, filled in two stages. Map.ParceCourse sets the header fields
 * first. Map.ParceChapter later fills media and levels and sets isFullChapter. mainLevels is the
 * ordered level path, and extraLevels holds the chapter's other levels.
 */
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class Chapter: BaseObjectInfo
{
	public string paywallId;
	public int levelsCount;
	public int cardsCount;
	public int width;
	public ChapterType type;
	public bool isFullChapter;
	public bool isChapterBuilt;
	public List<Media> mediaObjects;
	public List<string> backgroundTextureIds;
	public List<LevelHeader> mainLevels;
	public List<LevelHeader> extraLevels;
	/// <summary>
	/// Maps the chapter type string from the course JSON to ChapterType. Map.ParceCourse indexes
	/// this directly, so any other string throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, ChapterType> typeBinding = new Dictionary<string, ChapterType> {
		{"open", ChapterType.Open},
		{"close", ChapterType.Close},
		{"fullOpen", ChapterType.FullOpen}
	};
	public bool isLatestVersion;
	public Dictionary<string, FileObject> files;
	public List<string> extensionTags;

	public bool IsLastLevelInChapter(string levelId)
	{
		return mainLevels[mainLevels.Count - 1].id == levelId;
	}

	public bool IsFirstLevelInChapter(string levelId)
	{
		return mainLevels[0].id == levelId;
	}

	public List<LevelHeader> GetAllLevels()
	{
		List<LevelHeader> lvl = new List<LevelHeader>();
		if(mainLevels != null)
			lvl.AddRange(mainLevels);
		if(extraLevels != null)
			lvl.AddRange(extraLevels);
		return lvl;
	}

	/// <summary>
	/// Walks mainLevels from last to first by reversing the list in place. It returns the first
	/// loaded level that is always unlocked or open for the player. The list is reversed back on
	/// both exits, so callers see the original order.
	/// </summary>
	public string GetLastOpenLevel()
	{
		if(isFullChapter)
		{
			mainLevels.Reverse();
			foreach(LevelHeader level in mainLevels)
			{
				if (level.downloadState != DownloadState.Loaded)
					continue;

				if (level.isAlwaysUnlocked || GameModel.Player.IsLevelOpen(level.id))
				{
					mainLevels.Reverse();
					return level.id;
				}
			}
			mainLevels.Reverse();
			return string.Empty;
		}
		return string.Empty;
	}
	
	public bool ContainsLevel(string levelId)
	{
		if(!isFullChapter || string.IsNullOrEmpty(levelId))
		{
			return false;
		}
		return mainLevels.Any(c => c.id == levelId) || extraLevels.Any(c => c.id == levelId);
	}
}
