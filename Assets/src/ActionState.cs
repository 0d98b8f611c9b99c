/// <summary>
/// Pairs an action's animation binding name with an optional follow-up key.
/// </summary>
public class ActionState
{
	public string stateBindingName;
	public ActionKey nextKey;

	public ActionState(string stateBindingName)
	{
		this.stateBindingName = stateBindingName;
	}
}
