using UnityEngine;

/// <summary>
/// Tells phones from tablets by the screen diagonal: under 7 inches is a phone. A screen that
/// reports no dpi counts as a tablet.
/// </summary>
public static class NaturalOrientation
{
	private const float MaxPhoneDiagonalInches = 7f;

	public static bool IsPhone()
	{
		if (Screen.dpi <= 0)
		{
			return false;
		}
		float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		return diagonal < MaxPhoneDiagonalInches;
	}
}
