using UnityEngine;

/// <summary>
/// Base of the entity components that play the entity's animations through its state machine.
/// Init binds the StateMachineComponent of the object (with no states of its own here, only idle
/// and the card's success and fail); the machine plays idle each time the object is enabled, as
/// the card is built inactive.
/// </summary>
public class PlayableComponent : BaseComponent
{
	protected StateMachineComponent stateMachine;

	public virtual void Init(InteractiveObject interactiveObject, bool isNeedStateMachine = true)
	{
		if (isNeedStateMachine)
		{
			ConfigurateStateMachine();
		}
	}

	protected virtual void ConfigurateStateMachine()
	{
		stateMachine = GetComponent<StateMachineComponent>();
		stateMachine.Init(new InteractiveFiller());
	}

	private void OnEnable()
	{
		if (stateMachine != null)
		{
			stateMachine.Play();
		}
	}
}
