/*
 * Builds and keeps the course model from downloaded JSON. ParceCourse must run first, and
 * ParceChapter then fills each chapter's levels. MarkChapterModelLoaded fires
 * chaptersModelWasBuilt once every chapter is built. Ids of levels with changed content wait in
 * levelsForUpdate, which is saved to PlayerPrefs on each change and cleared per level by
 * ParceLevel.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;
using Braredex.Network.ContentUpdater;
using UnityEngine;

public class Map
{
	public const string PAYWALL_VIDEO_NAME = "PaywallVideo.mp4";

	public Action<Course> chaptersModelWasBuilt;
	public Course course;
	public Dictionary<string, BaseMediaObject> iconStates;
	public CourseJsonAssitant assitant;
	public List<string> backgroundSounds;
	public string currentCourseLink;
	public string[] contentTags = null;

	public List<string> levelsForUpdate = new List<string>();

	private string firstChapterId;

	public Map()
	{
		// Restores the saved update queue. A missing key reads as an empty JSON array, and a null
		// result becomes an empty list.
		levelsForUpdate = JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString("LevelsForUpdate", "[]")) ?? new List<string>();
		Holder.ContentUpdater.TransactionStateChanged += CheckForLevel;
	}

	/// <summary>
	/// Ignores non-level content and any event before a course exists. Levels in chapters that are
	/// not yet parsed are not found and stay unchanged.
	/// </summary>
	void CheckForLevel(UpdatetContentInfo contentInfo)
	{
		if(contentInfo.contentType != ContentType.Level)
			return;
		
		if (course == null)
			return;
		
		LevelHeader level = course.GetLevelById(contentInfo.contentId);
		if(level != null)
		{
			level.downloadState = contentInfo.downloadState;
		}
	}

	public void Clear()
	{
		course = null;
	}

	public Course ParceCourse(CourseJsonObject courseJsonObject)
	{
		// When a course already exists, only each chapter's uri and filename are refreshed,
		// matched by id. Chapters that appear only in the new JSON are not added.
		if(course != null)
		{
			foreach(var chapter in course.chapters)
			{
				var dChapter = courseJsonObject.course.chapters.Find(c=>c.id == chapter.id);
				if(dChapter != null)
				{
					chapter.uri = dChapter.uri;
					chapter.filename = dChapter.filename;
				}
				else
				{
					Debug.Log("newChapter not found " + chapter.id);
				}
			}
			return course;
		}
		
		assitant = courseJsonObject.course.assistant;
		backgroundSounds = courseJsonObject.course.backgroundSounds;
		iconStates = courseJsonObject.course.icons;
		course = new Course(courseJsonObject);
		course.tutorial = courseJsonObject.course.tutorial;
		course.files = courseJsonObject.files;
		// paywallId comes from the chapter's position; the first chapter gets "chapter1".
		// ParceChapter recomputes it.
		course.chapters = courseJsonObject.course.chapters.Select((chapter, index) => new Chapter {
			id = chapter.id,
			filename = chapter.filename,
			modified = chapter.modified,
			uri = chapter.uri,
			width = chapter.chapterWidth,
			type = Chapter.typeBinding[chapter.type],
			extensionTags = chapter.extensionTags,
			cardsCount = chapter.cardsCount,
			levelsCount = chapter.levelsCount,
			paywallId = string.Format("chapter{0}", index + 1)
		}).ToList();
		course.conceptGroups = courseJsonObject.course.conceptGroups.Select((concept, id) => new Concept {
			id = concept.id,
			name = concept.name,
			levelsCount = concept.levelsCount
		}).ToList();
		firstChapterId = course.chapters[0].id;
		return course;
	}

	public Chapter ParceChapter(ChapterJsonObject chapterJsonObject)
	{
		if(chapterJsonObject == null || course == null)
			return null;
		
		var chapter = course.chapters.Find(c => c.id == chapterJsonObject.chapter.id);
		chapter.paywallId = string.Format("chapter{0}", course.chapters.IndexOf(chapter) + 1);
		chapter.isLatestVersion = chapter.modified == chapterJsonObject.chapter.modified;

		// Levels are compared only when the chapter was parsed before. A level is queued when its
		// incoming timestamp is later and its JSON file is already stored; for example, stored 100
		// against incoming 120 queues it.
		if(chapter.isFullChapter)
		{
			foreach(var level in chapter.GetAllLevels())
			{
				if(chapterJsonObject.chapter.levels.ContainsKey(level.id) && level.modified < chapterJsonObject.chapter.levels[level.id].modified && Holder.Storage.CheckJsonExists(level.filename))
				{
					levelsForUpdate.Add(level.id);
				}
			}
			PlayerPrefs.SetString("LevelsForUpdate", JsonConvert.SerializeObject(levelsForUpdate));
		}
		
		chapter.isFullChapter = true;
		
		// x is offset by 512, the same offset the level icon positions get.
		chapter.mediaObjects = chapterJsonObject.chapter.media.Select(m => new Media{
			media = m.idle,
			position = new Vector2(m.x + 512f, m.y),
			isForeground = m.isForeground,
			inAppUrl = m.inAppUrl
		}).ToList();
		chapter.backgroundTextureIds = chapterJsonObject.chapter.backgrounds;
		chapter.mainLevels = new List<LevelHeader>();
		chapter.extraLevels = new List<LevelHeader>();
		// Main levels follow levelsOrder, and entries in levels that are absent from levelsOrder
		// become extra levels.
		foreach(var jsonLevelId in chapterJsonObject.chapter.levelsOrder)
		{
			var newLvl = ParceLevelHeader(chapterJsonObject, jsonLevelId);
			chapter.mainLevels.Add(newLvl);
		}
		
		foreach(KeyValuePair<string, ChapterObjectLevels> pair in chapterJsonObject.chapter.levels)
		{
			if(chapter.mainLevels.All(l=>l.id != pair.Key))
			{
				var extraLvl = ParceLevelHeader(chapterJsonObject, pair.Key);
				chapter.extraLevels.Add(extraLvl);
			}
		}
		
		// When the player has no stored last level, it is set to the first main level of the first
		// chapter.
		if(firstChapterId == chapter.id && string.IsNullOrEmpty(GameModel.Player.LastLevelPlayedId))
		{
			GameModel.Player.LastLevelPlayedId = chapter.mainLevels[0].id;
		}
		
		GameModel.Player.CreateLevelProgress(chapter);
		
		chapter.files = chapterJsonObject.files;
		return chapter;
	}

	public void ParceLevel(LevelJsonObject level)
	{
		if(level == null)
			return;
		
		// Only levels queued by ParceChapter are removed. The queue is saved again so it survives
		// restarts.
		if(!levelsForUpdate.Contains(level.level.id))
			return;

		levelsForUpdate.Remove(level.level.id);
		PlayerPrefs.SetString("LevelsForUpdate", JsonConvert.SerializeObject(levelsForUpdate));
	}

	private LevelHeader ParceLevelHeader(ChapterJsonObject chapterJsonObject, string jsonLevelId)
	{
		var levelHeader = new LevelHeader();
		levelHeader.id = jsonLevelId;
		var level = chapterJsonObject.chapter.levels[jsonLevelId];
		levelHeader.conceptGroups = level.conceptGroups;
		levelHeader.continuous = level.continuous;
		levelHeader.modified = level.modified;
		levelHeader.uri = level.uri;
		levelHeader.filename = level.filename;
		levelHeader.isBlocker = level.blocker;
		levelHeader.worldSelector = level.worldSelector;
		levelHeader.isAlwaysUnlocked = level.alwaysUnlocked;
		
		levelHeader.icon = new MapIcon {
			id = level.worldSelector.icon.id,
			position = new Vector2(level.worldSelector.positionX + 512f, level.worldSelector.positionY)
		};
		
		// An active download takes precedence over the file check, so a level being refreshed
		// shows Loading even when an older file exists.
		if(Holder.ContentUpdater.IsLevelDownloading(jsonLevelId))
		{
			levelHeader.downloadState = DownloadState.Loading;
		}
		else if(!Holder.Storage.CheckJsonExists(levelHeader.filename))
		{
			levelHeader.downloadState = DownloadState.NotLoaded;
		}
		else
		{
			levelHeader.downloadState = DownloadState.Loaded;
		}

        return levelHeader;
	}
	
	/// <summary>
	/// At a chapter's last level, it moves to the next chapter's first main level only when paywall
	/// info is parsed, that chapter's paywall is purchased and its levels are parsed. Otherwise it
	/// returns the same levelId.
	/// </summary>
	public string GetNextLevelId(string levelId)
	{
		var currentChapter = course.GetChapterByLevelId(levelId);
		if(currentChapter.IsLastLevelInChapter(levelId))
		{
			var chapter = course.GetNextChapter(currentChapter.id);
			if(chapter != null && chapter.id != currentChapter.id && GameModel.PaywallInfo.isParced && GameModel.PaywallInfo.GetPaywallItemInfo(chapter.paywallId) != null && GameModel.PaywallInfo.GetPaywallItemInfo(chapter.paywallId).purchased &&  chapter.mainLevels != null && chapter.mainLevels.Count > 0)
			{
				return chapter.mainLevels[0].id;
			}
		    return levelId;
		}
		
		var index = currentChapter.mainLevels.FindIndex(l=>l.id == levelId) + 1;
		return currentChapter.mainLevels[index].id;
	}

	public string GetLastOpenLevel()
	{
		// Scans chapters from last to first, giving the latest open loaded level of the furthest
		// chapter that has one.
		for(var i = course.chapters.Count - 1; i >= 0; i--)
		{
			var chapter = course.chapters[i];
			if (chapter.isFullChapter)
			{
				string levelId = chapter.GetLastOpenLevel();
				if(!string.IsNullOrEmpty(levelId))
					return levelId;
		    }
		}
		return string.Empty;
	}

	public void MarkChapterModelLoaded(Chapter chapter)
	{
		chapter.isChapterBuilt = true;
		if(firstChapterId == chapter.id && string.IsNullOrEmpty(GameModel.Player.LastLevelPlayedId))
		{
			GameModel.Player.LastLevelPlayedId = chapter.mainLevels[0].id;
		}

		// Once all chapters are built, the callback fires and the flags reset, so a later full
		// rebuild fires it again.
		if(course.chapters.All(c => c.isChapterBuilt))
		{
			chaptersModelWasBuilt(course);
			course.chapters.ForEach(c => c.isChapterBuilt = false);
		}
	}

	public bool IsNeedUpdateCource(BaseObjectInfo baseObjectInfo)
	{
		// True when no course is loaded, the given info is newer, or its id differs.
		return GameModel.Map.course == null || GameModel.Map.course.modifiedTimestamp < baseObjectInfo.modified || GameModel.Map.course.id != baseObjectInfo.id;
	}
}
