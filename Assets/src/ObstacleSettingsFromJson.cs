/// <summary>
/// Holds an obstacle's name and position; name starts empty, not null.
/// </summary>
public class ObstacleSettingsFromJson
{
	public string name = string.Empty;
	public int position;
}
