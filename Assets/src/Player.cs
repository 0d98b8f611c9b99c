/*
 * Keeps the local player's state in PlayerPrefs. It stores per-level progress (open state and
 * stars) as a JSON list, the last played level and chapter, the character index, the device id and
 * a start time. Server messages are handled by a ServerMessageController. SetLevelResult turns a
 * score fraction into stars and a completion type; on a first completion it opens following levels
 * and records which ones to animate. CreateLevelProgress and ValidateLevels add and repair
 * progress entries for a chapter, and chapter structure is read from GameModel.Map.course.
 */
using System;
using System.Collections.Generic;
using Velnezo;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

public class Player
{
    private int characterIndex;
    private string lastLevelPlayedId;
    private string lastChapterPlayedId;
    /// <summary>
    /// One entry per level id. IsLevelOpen, UnlockLevel, IsLevelHaveNoStars and SetLevelResult use
    /// the entry GetProgress returns without a null check, so an entry must exist for the id.
    /// </summary>
    private List<LevelProgress> progress = new List<LevelProgress>();
    
    public string deviceId;

    /// <summary>
    /// Ids opened by the latest SetLevelResult, kept for unlock animation; cleared at each
    /// SetLevelResult and by SkipFinishAnimations.
    /// </summary>
    public readonly List<string> levelsToUnlockAnimate = new List<string>();

    public ServerMessageController messageController = new ServerMessageController();

    public event Action<string> activeChapterChanged;

    /// <summary>
    /// The character index is read before Load, so a failed progress load, which deletes all keys,
    /// leaves the index already read in memory.
    /// </summary>
    public Player()
    {
        characterIndex = PlayerPrefs.GetInt("CharacterIndex", 0);
        Load();
    }

    public void AddMessages(List<ServerMessage> newMessages)
    {
        messageController.AddMessages(newMessages);
    }

    public bool HasServerMessage
    {
        get
        {
            return messageController.HasMessage;
        }
    }
    public ServerMessage GetMessage()
    {
        return messageController.GetMessage();
    }	

    public bool FirstLevelStarted
    {
        get
        {
            return PlayerPrefs.GetInt("FirstLevelStarted", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FirstLevelStarted", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Cached after the first non-empty read. Setting it also moves LastChapterPlayedId to the
    /// level's chapter when a course is loaded.
    /// </summary>
    public string LastLevelPlayedId
    {
        get
        {
            if(string.IsNullOrEmpty(lastLevelPlayedId))
                lastLevelPlayedId = PlayerPrefs.GetString("LastLevelID", string.Empty);
            return lastLevelPlayedId;
        }
        set
        {
            lastLevelPlayedId = value;
            PlayerPrefs.SetString("LastLevelID", lastLevelPlayedId);
            PlayerPrefs.Save();
            if (GameModel.Map.course != null)
            {
                var chapter = GameModel.Map.course.GetChapterByLevelId(lastLevelPlayedId);
                if (chapter != null)
                {
                    LastChapterPlayedId = chapter.id;
                }
            }
        }
    }

    public string LastChapterPlayedId
    {
        get
        {
            if(string.IsNullOrEmpty(lastChapterPlayedId))
                lastChapterPlayedId = PlayerPrefs.GetString("LastChapter", string.Empty);
            return lastChapterPlayedId;
        }
        set
        {
            // Writes and raises activeChapterChanged only when the value differs from the cached
            // field.
            if (lastChapterPlayedId != value)
            {
                lastChapterPlayedId = value;
                PlayerPrefs.SetString("LastChapter", lastChapterPlayedId);
                PlayerPrefs.Save();
                if (activeChapterChanged != null)
                {
                    activeChapterChanged(value);
                }
            }
        }
    }
    
    public LevelCompleteResponse LevelCompleteResponse { get; set; }

    #region profile
    public int CharacterIndex
    {
        get { return characterIndex; }
        set
        {
            characterIndex = value;

            PlayerPrefs.SetInt("CharacterIndex", characterIndex);
            PlayerPrefs.Save();
        }
    }

    public string ResolutionChoice
    {
        get
        {
            // The tier is recomputed and stored on every read: a height of 1080 or more gives
            // "tablet-hd", and 1024 gives "tablet-sd".
            PlayerPrefs.SetString("resolution", Screen.height >= 1080 ? "tablet-hd" : "tablet-sd");
            return PlayerPrefs.GetString("resolution");
        }
    }
    #endregion
    
    /// <summary>
    /// points is a fraction of the full score. Below 0.5 the level fails, stars stay unchanged and
    /// nothing is saved; 0.5 gives 1 star, 0.75 gives 2 and 0.9 or more gives 3.
    /// </summary>
    public void SetLevelResult(float points)
    {
        levelsToUnlockAnimate.Clear();

        // Needs progress for the last played level; GetProgress returns null without it.
        var levelProgress = GetProgress(LastLevelPlayedId);
        this.LevelCompleteResponse = new LevelCompleteResponse { levelId = levelProgress.levelId };

        if (points < 0.5f)
        {
            this.LevelCompleteResponse.type = LevelCompleteType.Failed;
            NotificationCenter.Instance.PostNotification(LevelLogic.Instance, NotificationName.ON_LEVEL_ENDED, new NotificationArgsLevelEnd(0));
            return;
        }

        int newStars = -1;
        if (points >= 0.9f)
        {
            newStars = 3;
        }
        else if (points >= 0.75f)
        {
            newStars = 2;
        }
        else if (points >= 0.5f)
        {
            newStars = 1;
        }
        else
        {
            newStars = 0;
        }

        // An equal or better result updates the stars, and a level with 0 stars counts as a first
        // completion that sets Completed and opens later levels. Example: stored 2 and new 2 gives
        // Success; stored 3 and new 2 gives Complete and keeps 3.
        if (newStars >= levelProgress.stars)
        {
            if (levelProgress.stars == 0)
            {
                this.LevelCompleteResponse.type = LevelCompleteType.FirstTimeComplete;
                levelProgress.type = LevelType.Completed;

                UnlockLevels(levelProgress.levelId);
            }
            else
            {
                this.LevelCompleteResponse.type = LevelCompleteType.Success;
            }
            levelProgress.stars = newStars;
        }
        else
        {
            this.LevelCompleteResponse.type = LevelCompleteType.Complete;
        }

        // The notification carries the new stars even when they are below the stored ones.
        NotificationCenter.Instance.PostNotification(LevelLogic.Instance, NotificationName.ON_LEVEL_ENDED, new NotificationArgsLevelEnd(newStars));

        Save();
    }

    /// <summary>
    /// Creates a closed entry if none exists, then opens it; Open or Completed levels are left as
    /// they are.
    /// </summary>
    public void UnlockLevelsManual(string levelId)
    {
        var progress = GetProgress(levelId);
        if (progress == null)
        {
            progress = new LevelProgress();
            progress.levelId = levelId;
            progress.type = LevelType.Close;
            this.progress.Add(progress);
        }
        if (progress.type == LevelType.Close)
        {
            progress.type = LevelType.Open;
            Save();
        }
    }

    public void UnlockLevels(string levelId)
    {
        var chapter = GameModel.Map.course.GetChapterByLevelId(levelId);
        if (chapter == null)
        {
            return;
        }

        // last level in chapter unlock chapter
        if (chapter.IsLastLevelInChapter(levelId))
        {
            // Only the next chapter's first main level opens, and only when that chapter is full
            // and the level is still closed.
            var next = GameModel.Map.course.GetNextChapter(chapter.id);
            if (next != null && next.isFullChapter && !IsLevelOpen(next.mainLevels[0].id))
            {
                // Queued before unlocking, because UnlockLevelWithAnimation skips levels that are
                // already open.
                this.UnlockLevelWithAnimation(next.mainLevels[0].id);
                this.UnlockLevel(next.mainLevels[0].id);
            }

            return;
        }

        // Opens the following main levels in order, up to and including the first blocker.
        // Example: with L1 to L4 and L3 a blocker, completing L1 opens L2 and L3 but not L4.
        int index = chapter.mainLevels.FindLastIndex(l => l.id == levelId);
        for (int i = index + 1; i < chapter.mainLevels.Count; i++)
        {
            var level = chapter.mainLevels[i];
            if (!IsLevelOpen(level.id))
            {
                this.UnlockLevelWithAnimation(level.id);
                this.UnlockLevel(level.id);
            }
            if (level.isBlocker)
                break;
        }
    }
    
    private void UnlockLevelWithAnimation(string id)
    {
        if (IsLevelOpen(id))
        {
            return;
        }

        levelsToUnlockAnimate.Add(id);
    }

    /// <summary>
    /// Saves even when the level was already open or completed.
    /// </summary>
    private void UnlockLevel(string id)
    {
        var data = GetProgress(id);
        if (data.type == LevelType.Close)
        {
            data.type = LevelType.Open;
        }
        Save();
    }

    public bool IsLevelOpen(string id)
    {
        var indexed = GetProgress(id);
        return indexed.type == LevelType.Open || indexed.type == LevelType.Completed;
    }

    public LevelProgress GetProgress(string levelId)
    {
        return progress.Find(pr => pr.levelId == levelId);
    }

    /// <summary>
    /// Writes the JSON string without calling PlayerPrefs.Save, unlike the id setters.
    /// </summary>
    public void Save()
    {
        string result = JsonConvert.SerializeObject(progress);

        PlayerPrefs.SetString("playerData", result);
    }

    private void Load()
    {
        try
        {
            string value = PlayerPrefs.GetString("playerData", string.Empty);

            // Missing data parses as null and becomes an empty list. On a JSON error every
            // PlayerPrefs key is deleted and progress keeps its initial empty list.
            this.progress = JsonConvert.DeserializeObject<List<LevelProgress>>(value) ?? new List<LevelProgress>();
        }
        catch (Exception)
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public bool IsLevelHaveNoStars(string levelId)
    {
        return this.GetProgress(levelId).stars < 1;
    }

    /// <summary>
    /// Adds closed, zero-star entries only for levels without progress, then ValidateLevels repairs
    /// the open states.
    /// </summary>
    public void CreateLevelProgress(Chapter chapter)
    {
        foreach (var levelHeader in chapter.mainLevels)
        {
            if (this.progress.Any(l => l.levelId == levelHeader.id))
            {
                continue;
            }

            var levelProgress = new LevelProgress
            {
                levelId = levelHeader.id,
                type = LevelType.Close,
                stars = 0
            };

            this.progress.Add(levelProgress);
        }

        ValidateLevels(chapter);
    }

    /// <summary>
    /// Applies only to Open and FullOpen chapters. The first level opens; then, walking back from
    /// the last level, every level before the last open one opens too. Example: levels 1 to 5 with
    /// 4 open opens 3, 2 and 1, and 5 stays as it is.
    /// </summary>
    public void ValidateLevels(Chapter chapter)
    {
        if (chapter.type != ChapterType.Open && chapter.type != ChapterType.FullOpen)
            return;

        var firstId = chapter.mainLevels[0].id;
        UnlockLevel(firstId);
        var levelsThatIsOpen = false;
        for (int i = chapter.mainLevels.Count; i > 0; i--)
        {
            var levelHeader = chapter.mainLevels[i - 1];
            if (levelsThatIsOpen)
            {
                UnlockLevel(levelHeader.id);
            }
            else if (IsLevelOpen(levelHeader.id))
            {
                levelsThatIsOpen = true;
            }
        }
    }

    /// <summary>
    /// True only if every chapter is full and each of its main levels has progress with at least
    /// one star; an empty chapter list gives true.
    /// </summary>
    public bool GameComplete
    {
        get
        {
            if (GameModel.Map.course == null)
                return false;

            var course = GameModel.Map.course;

            foreach (var chapter in course.chapters)
            {
                if (chapter.isFullChapter)
                {
                    foreach (var levelHeader in chapter.mainLevels)
                    {
                        if (progress.Any(l => l.levelId == levelHeader.id))
                        {
                            if (progress.Find(l => l.levelId == levelHeader.id).stars >= 1)
                                continue;
                            return false;
                        }
                        else
                            return false;

                    }
                }
                else
                    return false;
            }

            return true;
        }
    }

    public uint UserInitTime
    { 
        get
        {
            var rawTime = PlayerPrefs.GetString("UserStartTime", string.Empty);
            // 0 when the key is missing or empty.
            return string.IsNullOrEmpty(rawTime) ? 0 : uint.Parse(rawTime);
        }
    }

    /// <summary>
    /// Reuses a device id already in settings, setting hasPreviousFile, or else makes a 32-digit
    /// hex GUID. It then stores the id in settings and PlayerPrefs and sets UserStartTime to now.
    /// </summary>
    public void GenerateNewId()
    {
        if (!string.IsNullOrEmpty(GameModel.SettingsWrapper.DeviceId))
        {
            deviceId = GameModel.SettingsWrapper.DeviceId;
            GameModel.SettingsWrapper.hasPreviousFile = true;
        }
        else
        {
            deviceId = Guid.NewGuid().ToString("N");   
        }

        GameModel.SettingsWrapper.DeviceId = deviceId;

        PlayerPrefs.SetString("deviceId", deviceId);
        PlayerPrefs.SetString("UserStartTime", Utils.GetTimestamp().ToString());
    }


    /// <summary>
    /// Prefers the PlayerPrefs id. Without one it makes sure a start time exists and calls
    /// GenerateNewId, which writes UserStartTime again.
    /// </summary>
    public void UseOldId()
    {

        if (PlayerPrefs.HasKey("deviceId"))
        {
            deviceId = PlayerPrefs.GetString("deviceId");
        }

        if (string.IsNullOrEmpty(deviceId))
        {
            if (!PlayerPrefs.HasKey("UserStartTime"))
            {
                PlayerPrefs.SetString("UserStartTime", Utils.GetTimestamp().ToString());
            }

            GenerateNewId();
        }
        else
        {
            GameModel.SettingsWrapper.DeviceId = deviceId;
        }
    }

    public void SkipFinishAnimations()
    {
        this.LevelCompleteResponse = null;
        this.levelsToUnlockAnimate.Clear();
    }
}

/// <summary>
/// Serialized as part of the progress list under the "playerData" key.
/// </summary>
[Serializable]
public class LevelProgress
{
    public string levelId;
    public int stars;
    public LevelType type;
}

[Serializable]
public class LevelCompleteResponse
{
    public string levelId;
    public LevelCompleteType type;
}
