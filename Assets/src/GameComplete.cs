/*
 * Shows the last-level modal once per PlayerPrefs store; only the presence of the LastLevelAlert
 * key disables it, not its value.
 */
using UnityEngine;

public class GameComplete : Condition
{
	public GameComplete(int priority = 0) : base(priority, func: () => GameModel.Player.GameComplete)
	{
		CanProcess = !PlayerPrefs.HasKey("LastLevelAlert");
		action = ShowGameCompleteModalOnceALife;
	}

	public void ShowGameCompleteModalOnceALife()
	{
		 ModalManager.Instance.ShowLastLevelModal();
		 PlayerPrefs.SetString("LastLevelAlert", string.Empty);
	}
}
