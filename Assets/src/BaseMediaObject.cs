/// <summary>
/// Serializable media record holding an id and a label, both defaulting to empty.
/// </summary>
[System.Serializable]
public class BaseMediaObject 
{
	public string id  = string.Empty;
	public string label  = string.Empty;
}
