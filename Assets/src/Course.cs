/*
 * Models a loaded course: chapters, concept groups, files, tutorial screens and paywalls. Map
 * builds it from the course JSON. Level lookups search only chapters whose full content has been
 * parsed. GetPaywall picks a paywall by matching the map's content tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Course
{

	public string id;

	public string name;

	public uint modifiedTimestamp;

	public List<Chapter> chapters;

	public List<Concept> conceptGroups;

    public Dictionary<string, FileObject> files;

    public Dictionary<string, Screens> tutorial;

    public PaywallObject[] paywalls;
    public PaywallVideo paywallVideo;

	/// <summary>
	/// Copies only the id, timestamp, paywalls and paywall video from the JSON. Map assigns
	/// chapters, concept groups, tutorial and files afterwards.
	/// </summary>
	public Course(CourseJsonObject courseJsonObject)
	{
		id = courseJsonObject.course.id;
		modifiedTimestamp = courseJsonObject.course.modified;
		chapters = new List<Chapter>();
        tutorial = new Dictionary<string, Screens>();

        if (courseJsonObject.course.paywalls != null)
        {
            paywalls = new PaywallObject[courseJsonObject.course.paywalls.Length];

		    for (int i = 0; i < courseJsonObject.course.paywalls.Length; i++)
		    {
			    paywalls[i] = courseJsonObject.course.paywalls[i];
		    }
		}	

        if (courseJsonObject.course.paywallVideo != null)
        {
            paywallVideo = new PaywallVideo() {
                videoId = courseJsonObject.course.paywallVideo.videoId,
                audioId = courseJsonObject.course.paywallVideo.audioId
            };
        }
	}

	public Chapter GetChapterByLevelId(string levelId)
	{
		// Chapters that are not yet fully parsed are skipped, so a level inside one of them gives
		// null.
		return chapters.FirstOrDefault(chapter => chapter.isFullChapter && chapter.mainLevels.Any(l => l.id == levelId));
	}

	public LevelHeader GetLevelById(string levelId)
	{
		Chapter chapter = GameModel.Map.course.GetChapterByLevelId(levelId);
		if(chapter != null)
		{
			return chapter.GetAllLevels().Find(l=>l.id == levelId);
		}
		return null;
	}

	public Chapter GetNextChapter(string currentChapterId)
	{
		var index = chapters.FindIndex(c => c.id == currentChapterId);
		// At the last chapter the same chapter comes back rather than null. An unknown id gives
		// index -1, so chapters[0] is returned.
		return index < chapters.Count - 1 ? chapters[index + 1] : chapters[index];
	}

	public Chapter GetChapter(string chapterId)
	{
		return chapters.Find(c => c.id == chapterId);
	}

	public bool IsNeedChangeCourse(CourseJsonModifiedInfo json)
	{
		// True when the remote course is a different course or was modified after this copy.
		return id != json.course.id || modifiedTimestamp < json.course.modified;
	}

	/// <summary>
	/// Returns a 1-based position across all chapters' main levels, or -1 when no parsed chapter
	/// holds the level. Example: the first chapter has 3 main levels and the level is second in the
	/// second chapter, giving 3 + 1 + 1 = 5.
	/// </summary>
	public int GetLevelIndexById(string levelId)
	{
		Chapter currentChapter = GetChapterByLevelId (levelId);
		if (currentChapter == null) {
			return -1;
		}
		int levelIndex = 0;
		var chapterIndex = chapters.FindIndex(c => c == currentChapter);

		for (int i = 0; i < chapterIndex; i++)
		{
			if (chapters[i].mainLevels != null)
				levelIndex += chapters[i].mainLevels.Count;
		}
		levelIndex += currentChapter.mainLevels.FindIndex(l => l.id == levelId);
		return levelIndex + 1;
	}

    /// <summary>
    /// With no map content tags, it prefers the first paywall that has no tags. Otherwise it tries
    /// the map's tags in order, and the first paywall carrying the current tag wins, so tag order
    /// outranks paywall order. Both paths fall back to paywalls[0].
    /// </summary>
    public PaywallObject GetPaywall()
    {
        if (GameModel.Map.contentTags == null || GameModel.Map.contentTags.Length < 1)
        {
            for (int i = 0; i < paywalls.Length; i++)
            {
                if (paywalls[i].contentTags == null || paywalls[i].contentTags.Length < 1)
                    return paywalls[i];
            }
            return paywalls[0];
        }

        for (int j = 0; j < GameModel.Map.contentTags.Length; j++)
        {
            for (int y = 0; y < paywalls.Length; y++)
            {
                if (IsPaywallContansContentTag(paywalls[y], GameModel.Map.contentTags[j]))
                    return paywalls[y];
            }
        }
        return paywalls[0];
    }

    private bool IsPaywallContansContentTag(PaywallObject paywall, string contentTag)
    {
        if (paywall.contentTags == null || paywall.contentTags.Length < 1)
            return false;

        for(int i = 0; i < paywall.contentTags.Length; i++)
        {
            if (paywall.contentTags[i] == contentTag)
                return true;
        }
        return false;
    }
}

[Serializable]
public class MapIcon
{
	public string id;
	public UnityEngine.Vector2 position;
}
