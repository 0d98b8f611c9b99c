/// <summary>
/// Values start at one, so zero matches neither member.
/// </summary>
public enum FB_Gender {
	Male = 1,
	Female = 2
}
