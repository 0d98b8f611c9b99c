using UnityEngine;

/// <summary>
/// Developer switches, held on the Holder. IsUnlocked is the flag that the map's lock button flips before it
/// reloads the map; nothing else reads it.
/// </summary>
public class DevSetting : MonoBehaviour
{
	public bool IsUnlocked { get; set; }
}
