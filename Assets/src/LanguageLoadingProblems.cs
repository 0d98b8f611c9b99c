/// <summary>
/// Starts disabled until a LanguageLoadingFailed event enables it. Its parameterless Process, used
/// as the action, disables it again and calls ShowCourceNotExistsModal.
/// </summary>
public class LanguageLoadingProblems : Condition
{
	public LanguageLoadingProblems(int priority = 0) : base(priority)
	{
		action = Process;
		CanProcess = false;
	}

	public void Process()
	{
		CanProcess = false;
		ModalManager.Instance.ShowCourceNotExistsModal();
	}

	public override void PostInstantEvent(InstantEvent instantEvent)
	{
		if (instantEvent.statEvent == StatisticInstantEvent.LanguageLoadingFailed)
		{
			CanProcess = true;
		}
	}
}
