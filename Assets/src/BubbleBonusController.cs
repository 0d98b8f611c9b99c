/*
 * Tracks stored bonus objects per type and swaps the ball on the sling for a bonus ball. The lists
 * are indexed 0 chillies, 1 bombs, 2 candies. The same index selects the plug, the text field
 * counter and the logic.bonusBalls entry. AddPlug must register a plug before AddBonus or
 * RemoveBonus can show or hide it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleBonusController
{
	private BubbleNumberLogic logic;
	private List<GameObject>[] bonuses;
	private List<GameObject> candies = new List<GameObject>();
	private List<GameObject> chillies = new List<GameObject>();
	private List<GameObject> bombs = new List<GameObject>();
	private BubbleBonusPlug[] bonusPlugs = new BubbleBonusPlug[3];

	public BubbleBonusController(BubbleNumberLogic logic)
	{
		this.logic = logic;
		bonuses = new[] { chillies, bombs, candies };
	}

	public void AddBonus(int index, GameObject bonus)
	{
		var bonusList = bonuses[index];
		bonusList.Add(bonus);
		// The plug appears with the first stored bonus and hides again when the list empties.
		if (bonusList.Count == 1)
		{
			bonusPlugs[index].gameObject.SetActive(true);
		}

		logic.textFields[index].SetBonusCounter(bonusList.Count);
	}

	public void RemoveBonus(int index, GameObject bonus)
	{
		var bonusList = bonuses[index];
		bonusList.Remove(bonus);
		if (bonusList.Count == 0)
		{
			bonusPlugs[index].gameObject.SetActive(false);
		}
		logic.textFields[index].SetBonusCounter(bonusList.Count);
	}

	public void AddPlug(int index, BubbleBonusPlug plug)
	{
		bonusPlugs[index] = plug;
	}

	public void ChargeBonus(int index)
	{
		var bonusCount = bonuses[index].Count;
		// Nothing happens without a stored bonus of this type or a loaded ball.
		if (bonusCount == 0 || logic.currentBall == null)
		{
			return;
		}

		// A bonus ball already on the sling can only be replaced by another type. In that case
		// ValidBonus first stores it back into its own list.
		if (logic.currentBall.isBonus && !ValidBonus(index))
		{
			return;
		}
		// Consumes the most recently stored bonus object. The ball placed on the sling is the
		// preallocated logic.bonusBalls entry for this type.
		var currentBonusBall = bonuses[index][bonusCount - 1];
		var bonusBall = logic.bonusBalls[index];
		RemoveBonus(index, currentBonusBall);
		RemoveCurrentBall();
		bonusBall.SetDefaultState(index);
		logic.currentBall = bonusBall;
	}

	private void RemoveCurrentBall()
	{
		if (!logic.currentBall.isBonus)
		{
			logic.ballPool.PoolObject(logic.currentBall);
		}
		else
		{
			logic.currentBall.gameObject.SetActive(false);
		}
	}

	private bool ValidBonus(int index)
	{
		var currentBonusType = bonuses[index][0].GetComponent<BubbleBall>().color;
		if (logic.currentBall.color == currentBonusType)
		{
			return false;
		}
		var currentIndex = logic.currentBall.bonusIndex;
		AddBonus(currentIndex, logic.currentBall.gameObject);
		return true;
	}
}
