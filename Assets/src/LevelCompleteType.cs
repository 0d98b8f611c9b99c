/// <summary>
/// Outcome kinds for finishing a level; FirstTimeComplete is value 0 and the default.
/// </summary>
public enum LevelCompleteType
{
    FirstTimeComplete,
    Failed,
    Success,
    Complete
}
