/*
 * Owns the grid and waits for every subscribed ball to finish its end animation before telling the
 * field that the shot has settled.
 */
using UnityEngine;

public class BubbleFieldController : BaseComponent
{
	public BubbleNumberField field;

	private BubbleNumberLogic logic;
	/// <summary>
	/// Counts balls whose end animation is still pending. Each AddBallEvent adds one and each
	/// OnAfterBallBang removes one.
	/// </summary>
	private uint bangCounter;

	public void Init(BubbleNumberLogic logic)
	{
		field = new BubbleNumberField(logic);
		this.logic = logic;
	}

	public void OnAfterBallBang(BubbleBall ball)
	{
		bangCounter--;
		ball.AfterBallBang -= OnAfterBallBang;
		if (bangCounter == 0)
		{
			if (logic.IsTutorialOn)
			{
		        logic.tutorialHandler.OnSuccessDrop();
			}
			field.OnBubbleBallStuck();
		}
	}

	public void AddBallEvent(BubbleBall ball)
	{
		bangCounter++;
		ball.AfterBallBang += OnAfterBallBang;
	}

	/// <summary>
	/// Called when a ball lands without a target cell, so the field is told at once without waiting
	/// for animations.
	/// </summary>
	public void ChargeBall()
	{
		field.OnBubbleBallStuck();
	}
}
