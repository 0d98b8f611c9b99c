using System;

/// <summary>
/// Icon of a level in its level file.
/// </summary>
[Serializable]
public class Icon
{
	public string id = string.Empty;
}
