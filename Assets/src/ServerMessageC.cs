/// <summary>
/// Eligible while the player has a server message; processing tries to show it.
/// </summary>
public class ServerMessageC : Condition
{
	public ServerMessageC(int priority = 0) : base(priority: priority, action: () => ModalManager.Instance.TryShowMessageFromServer(), func: () => GameModel.Player.HasServerMessage)
	{
	}
}
