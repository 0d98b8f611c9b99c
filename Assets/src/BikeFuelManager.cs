/*
 * Tracks fuel and distance for the bike game and ends or advances it: answers add or drain fuel,
 * distance raises difficulty every 5 km, and running out of fuel or reaching 50 km finishes the
 * game with a score of km times 1000. Init must be called with the UI elements first, since Reset
 * and later fuel and km updates write to them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BikeFuelManager : MonoBehaviour
{
    public static BikeFuelManager Instance
    {
        get;
        private set;
    }

    public float KM
    {
        get
        {
            return this.km;
        }
    }

    private Image fuelBarImage;

    private float currentFuelPercent = 100f;

    private int currentDifficulty;

    private Text kmText;

    private float km;

    private int totalNumbers;

    private int correctNumbers;

    private int wrongNumbers;

    private float roundedKm;

    private readonly float[] nextDifficultyKmAmount = new float[]
	{
		5f,
		10f,
		15f,
		20f,
		25f,
		30f,
		35f,
		40f,
		45f,
		50f
	};

    public event Action<bool> correctAnswer;

    public void Awake()
    {
        BikeFuelManager.Instance = this;
    }

    public void Init(Image fuelBarFillerImage, Text km)
    {
        this.fuelBarImage = fuelBarFillerImage;
        this.kmText = km;
        this.Reset();
    }

    public void OnCorrectAnswer()
    {
        this.ChangeFuelBarFillAmount(20f);
        this.totalNumbers++;
        this.correctNumbers++;
        BikeLogic.Instance.SendEvent(true);
        if (this.correctAnswer != null)
        {
            this.correctAnswer(true);
        }
    }

    public void OnWrongAnswer()
    {
        this.ChangeFuelBarFillAmount(-10f);
        this.totalNumbers++;
        this.wrongNumbers++;
        BikeLogic.Instance.SendEvent(false);
    }

    public void ChangeFuelBarFillAmount(float percent)
    {
        // Fuel stays within 0 to 100: +20 per right answer, -10 per wrong one.
        this.currentFuelPercent = Mathf.Clamp(this.currentFuelPercent + percent, 0f, 100f);
        this.CheckGameOver();
        // A drop redraws the bar only once fuel is at least 0.5 below the shown level; with fill
        // 0.8 and fuel 79.9, 0.804 is at least 0.8 so the bar stays, while fuel 70 redraws it to
        // 0.7. Rises always redraw.
        if ((this.currentFuelPercent + 0.5f) / 100f >= this.fuelBarImage.fillAmount && percent < 0f)
        {
            return;
        }
        this.fuelBarImage.fillAmount = this.currentFuelPercent / 100f;
    }

    public void CheckGameOver()
    {
        // Fuel at or under 0.02 ends the game, scoring km times 1000, so 2.5 km gives 2500.
        if (this.currentFuelPercent > 0.02f)
        {
            return;
        }
        BikeLogic.Instance.Scores = this.GetScore();
        BikeLogic.Instance.GameOver(string.Empty);
    }

    public void AddKm(float value)
    {
        this.km += value;
        this.CheckLevelUp();
        // The label is refreshed only after km passes the last shown value by more than 0.1.
        if (this.km <= this.roundedKm + 0.1f)
        {
            return;
        }
        this.roundedKm = (float)Math.Round(this.km, 1);
        // Invariant culture keeps the dot separator; a whole value like 3 prints as "3", so ".0"
        // is appended.
        string text = this.roundedKm.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (!text.Contains("."))
        {
            text += ".0";
        }
        this.kmText.text = text;
    }

    public void Reset()
    {
        this.km = 0f;
        this.roundedKm = 0f;
        this.kmText.text = "0.0";
        this.currentDifficulty = 0;
    }

    private void CheckLevelUp()
    {
        // Thresholds are 5, 10 and so on up to 50 km; at 5 km difficulty goes from 0 to 1, speed
        // rises and "Level 1 complete!" is shown.
        if (this.km < this.nextDifficultyKmAmount[this.currentDifficulty])
        {
            return;
        }
        // Reaching 50 km or the last threshold index completes the game instead of levelling up.
        if (this.nextDifficultyKmAmount[this.nextDifficultyKmAmount.Length - 1] <= this.km || this.nextDifficultyKmAmount.Count<float>() - 1 <= this.currentDifficulty)
        {
            BikeLogic.Instance.Scores = this.GetScore();
            BikeLogic.Instance.GameComplete(string.Empty);
            return;
        }
        else
        {
            this.currentDifficulty++;
        }
        this.LevelUp();
    }

    private void LevelUp()
    {
        BikeScenariosManager.Instance.CurrentDifficulty = this.currentDifficulty;
        BikeSettings.ROAD_MOVEMENT_SPEED += BikeSettings.SPEED_INCREASE;
        BikeScenariosManager.Instance.EmptyScenarioNeeded = true;
        BikeLogic.Instance.LevelComplete(Braredex.Localization.Localization.GetString("Level %@ complete!").Replace("%@", this.currentDifficulty.ToString()));
    }

    private int GetScore()
    {
        return (int)(this.km * 1000f);
    }
}
