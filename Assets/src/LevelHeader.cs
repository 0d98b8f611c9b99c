/*
 * Per-level data that Map builds from the chapter JSON. downloadState is set at parse time and
 * later updated by content updater events.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class LevelHeader: BaseObjectInfo
{
	public bool continuous;
	public MapIcon icon;
	public bool isBlocker;
	public bool isAlwaysUnlocked;
	public DownloadState downloadState;
	public List<int> conceptGroups;
	public ChapterObjectLevelsWorldSelector worldSelector;
	public bool isUpdated;
}
