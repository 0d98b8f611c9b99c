/// <summary>
/// Serializable zone: an id, a placement type and a rectangle frame.
/// </summary>
[System.Serializable]
public class Zone
{
	public string id;
	public string placementType;
	public UnityEngine.Rect frame;
}
