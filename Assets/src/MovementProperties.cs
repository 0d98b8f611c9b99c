/*
 * Serializable movement settings: a movement type, a zone, and a list of speed values kept as
 * strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class MovementProperties
{
	public string movementType = string.Empty;
	public string movementZone = string.Empty;
	public List<string> movementSpeed = new List<string>();
}
