/*
 * Hides the tutorial object while a drag is in progress and shows it again afterwards; after
 * TUTORIALS_COUNT successful drops it clears the shared tutorial flag and destroys its object.
 */
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class BubbleTutorialHandler : BaseComponent
{
	private BubbleNumberLogic logic;
	public int tutorialCounter = 1;

	public void Init(BubbleNumberLogic logic)
	{
		this.logic = logic;
	}

	public void OnDragStart()
	{
		SetTutorialState(false);
	}

	public void OnDragEnd()
	{
		SetTutorialState(true);
	}

	public void OnSuccessDrop()
	{
		// The counter starts at 1, so the first success makes it 2 and the tutorial shows again,
		// and the second makes it 3, which ends it.
		tutorialCounter++;
		if (tutorialCounter <= BubbleNumberSettings.TUTORIALS_COUNT)
			SetTutorialState(true);
		else if (tutorialCounter > BubbleNumberSettings.TUTORIALS_COUNT)
		{
			logic.IsTutorialOn = false;
			Destroy(gameObject);
		}
	}

	private void SetTutorialState(bool activity)
	{
		if (logic.IsTutorialOn)
			gameObject.SetActive(activity);
	}
}
