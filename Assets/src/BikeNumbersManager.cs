/*
 * Draws random numbers that do or do not match the current odd/even rule, moving a draw by one
 * when its parity is wrong.
 */
using UnityEngine;

public class BikeNumbersManager : MonoBehaviour
{
	public int GenerateCorrectNumber(int min, int max)
	{
		int randomNumber = 0;
		// The integer Range excludes max. A wrong-parity draw at or near min moves up, otherwise
		// down: with Even and min 10, a draw of 11 becomes 12 and a draw of 27 becomes 26.
		randomNumber = Random.Range(min,max);

		switch (BikeLogic.Instance.CurrentGameCondition)
		{
			case BikeLogic.GameCondition.Even:
				if (randomNumber % 2 != 0)
				{
					if (randomNumber <= min+1)
					{
						randomNumber++;
					}
					else
					{
						randomNumber--;
					}
				}
				break;
			case BikeLogic.GameCondition.Odd:
				if (randomNumber % 2 != 1)
				{
					if (randomNumber <= min+1)
					{
						randomNumber++;
					}
					else
					{
						randomNumber--;
					}
				}
				break;
		}

		return randomNumber;
	}

	public int GenerateWrongNumber(int min, int max)
	{
		int randomNumber = 0;
		// Same adjustment as GenerateCorrectNumber, with the target parity reversed.
		randomNumber = Random.Range(min, max);

		switch (BikeLogic.Instance.CurrentGameCondition)
		{
			case BikeLogic.GameCondition.Even:
				if (randomNumber % 2 != 1)
				{
					if (randomNumber <= min + 1)
					{
						randomNumber++;
					}
					else
					{
						randomNumber--;
					}
				}
				break;
			case BikeLogic.GameCondition.Odd:
				if (randomNumber % 2 != 0)
				{
					if (randomNumber <= min + 1)
					{
						randomNumber++;
					}
					else
					{
						randomNumber--;
					}
				}
				break;
		}

		return randomNumber;
	}
}
