/*
 * A touchable bonus button. Init registers its touch, starts it hidden and hands it to
 * logic.bonusController, which must already exist and shows the button once a bonus of its index
 * is stored; touching it asks the controller to charge that bonus.
 */
using Braredex.SWF;
using UnityEngine;

public class BubbleBonusPlug : PlayableComponent, ITouchResponsable
{
	private BubbleNumberLogic logic;
	private TouchComponent touch;
	public int index = 0;

	public void Init(int index, BubbleNumberLogic logic)
	{
		this.logic = logic;
		this.index = index;
		touch = gameObject.AddComponent<TouchComponent>();
		logic.AddTouch(touch);
		gameObject.SetActive(false);
		logic.bonusController.AddPlug(index, this);
	}

	public void OnTouchBeginAction(Vector2 position)
	{
		logic.bonusController.ChargeBonus(index);
	}
	public void OnTouchAction(Vector2 position)
	{
		
	}
	public void OnTouchEndedAction(bool flag, Vector2 position)
	{
		
	}
}
