using UnityEngine;

/// <summary>
/// Tap behaviour of an entity. A touch on it posts ON_TAP with itself as sender, at the touch's
/// begin when its tap object says actionOnTouchBegin and otherwise at its end; the engine judges
/// it. The judged ON_RIGHT_TAP_ACTION or ON_WRONG_TAP_ACTION naming it as receiver plays the right
/// or wrong tap, applies the tap object's action for it and posts AFTER_ENGINE. Objects of the
/// mini-games get no Init: they only post ON_TAP.
/// </summary>
public class TapComponent : PlayableComponent, ITouchResponsable
{
	private TapObject tapObject;

	public override void Init(InteractiveObject interactiveObject, bool isNeedStateMachine = true)
	{
		base.Init(interactiveObject, isNeedStateMachine);
		tapObject = (TapObject)interactiveObject;
		NotificationCenter.Instance.AddObserver(this, OnTapAction, NotificationName.ON_RIGHT_TAP_ACTION);
		NotificationCenter.Instance.AddObserver(this, OnTapAction, NotificationName.ON_WRONG_TAP_ACTION);
	}

	protected override void ConfigurateStateMachine()
	{
		stateMachine = GetComponent<StateMachineComponent>();
		stateMachine.Init(new TapFiller());
	}

	public void OnTouchBeginAction(Vector2 position)
	{
		if (tapObject != null && tapObject.actionOnTouchBegin)
		{
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_TAP);
		}
	}

	public void OnTouchAction(Vector2 position)
	{
	}

	public void OnTouchEndedAction(bool fromHiding, Vector2 position)
	{
		if (!fromHiding && (tapObject == null || !tapObject.actionOnTouchBegin))
		{
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_TAP);
		}
	}

	/// <summary>
	/// Freeze stops the object and its touch, Hide also hides it, MoveOut stops the touch and lets
	/// it move on, Leave keeps it tappable.
	/// </summary>
	private void OnTapAction(Notification notification)
	{
		if (notification.reciever != this)
		{
			return;
		}
		bool isRight = notification.name == NotificationName.ON_RIGHT_TAP_ACTION;
		stateMachine.Play(isRight ? "onRightTap" : "onWrongTap");
		TapActionType action = isRight ? tapObject.onRightTapAction : tapObject.onWrongTapAction;
		if (action == TapActionType.Freeze)
		{
			NotificationCenter.Instance.PostNotification(this, NotificationName.DISABLE_MOVEMENT);
		}
		if (action == TapActionType.Hide)
		{
			GetComponent<SwfWrapper>().IsVisible = false;
		}
		if (action != TapActionType.Leave)
		{
			GetComponent<TouchComponent>().enabled = false;
		}
		NotificationCenter.Instance.PostNotification(this, NotificationName.AFTER_ENGINE);
	}
}
