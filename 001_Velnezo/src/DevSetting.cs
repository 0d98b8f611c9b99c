using UnityEngine;

/// <summary>
/// Developer switches, held on the Holder. IsUnlocked opens every level of the map.
/// </summary>
public class DevSetting : MonoBehaviour
{
	public bool IsUnlocked { get; set; }
}
