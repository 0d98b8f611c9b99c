using System.Collections.Generic;

/// <summary>
/// Counts cards and levels between reports and keeps the stack of open screens. A main screen
/// replaces the whole stack; an overlay goes on top of it.
/// </summary>
public class StatisticsCollector
{
	private readonly Stack<string> screens = new Stack<string>();

	public int CardsStartedCount { get; set; }
	public int CardsEndedCount { get; set; }
	public int LevelsStartedCount { get; set; }
	public int LevelsEndedCount { get; set; }

	/// <summary>
	/// The top screen, or an empty string when none is open.
	/// </summary>
	public string CurrentScreen
	{
		get { return screens.Count > 0 ? screens.Peek() : string.Empty; }
	}

	public void PushScreen(string screen, bool isMainScreen)
	{
		if (isMainScreen)
		{
			screens.Clear();
		}
		screens.Push(screen);
	}

	public void PopScreen()
	{
		if (screens.Count > 0)
		{
			screens.Pop();
		}
	}
}
