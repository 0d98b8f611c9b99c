/// <summary>
/// Holds the level's state. A card may only end or change while it is playing or paused, so
/// canChange is false during card transitions and on the final screen.
/// </summary>
public class ChangeLevelStateMachine
{
	public bool canChange;

	public LevelState CurrentState { get; private set; }

	public void SetState(LevelState state)
	{
		CurrentState = state;
		canChange = state == LevelState.CardPlaying || state == LevelState.CardPaused;
	}
}
