using System;

/// <summary>
/// Icon of a level on the chapter's world selector.
/// </summary>
[Serializable]
public class LevelIcon
{
	public string id = string.Empty;
}
