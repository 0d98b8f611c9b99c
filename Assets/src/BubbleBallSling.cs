/*
 * Forwards touch begin, move and end on the sling to logic.currentBall. Touches are ignored while
 * no ball is loaded, for example after EndTouch clears it for a shot.
 */
using Braredex.SWF;
using UnityEngine;

public class BubbleBallSling : PlayableComponent, ITouchResponsable
{
	private BubbleNumberLogic logic;

	public void Init(BubbleNumberLogic logic)
	{
		this.logic = logic;
		logic.AddTouch(gameObject.AddComponent<TouchComponent>());
	}

	public void OnTouchBeginAction(Vector2 position)
	{
		if(logic.currentBall != null)
			logic.currentBall.BeginTouch(position);
	}

	public void OnTouchAction(Vector2 position)
	{
		if (logic.currentBall != null)
			logic.currentBall.MoveTouch(position);
	}

	public void OnTouchEndedAction(bool flag, Vector2 position)
	{
		if (logic.currentBall != null)
			logic.currentBall.EndTouch(flag, position);
	}
}
