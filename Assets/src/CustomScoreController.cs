/*
 * Keeps an integer score and shows it in a TextMesh with a short count-up. Start adds the
 * TextMesh, lets ScoreInit subscribers style it and shows 0; each AddScore updates the total,
 * raises ScoreChanged and restarts the count coroutine from the previous total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Braredex.SWF;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class CustomScoreController : BaseComponent
{
	private int score;
	private float               scoreChangeTime;
	private TextMesh textField;
	private BaseCustomLogic     logic;

	public event Action<TextMesh>   ScoreInit;
	public event Action<int>        ScoreChanged;

	private void Start()
	{
		textField = gameObject.AddComponent<TextMesh>();
		MeshRenderer render = gameObject.GetComponent<MeshRenderer>();
		render.sortingLayerName = "Interactive";
		InitScore();
		SetScore();
	}

	public int CurrentScore
	{
		get { return score; }
	}

	public void Init(BaseCustomLogic logic, float scoreChangeTime)
	{
		this.logic = logic;
		this.scoreChangeTime = scoreChangeTime;
	}

	private void InitScore()
	{
		if (ScoreInit != null)
			ScoreInit(textField);
	}

	public void AddScore(int scoreAdd)
	{
		score += scoreAdd;
		if (ScoreChanged != null)
			ScoreChanged(score);
		// The coroutine is stopped and started by its string name, so a running count is ended
		// before the next one begins.
		StopCoroutine("PerformScoreCount");
		StartCoroutine("PerformScoreCount", scoreAdd);
	}

	private void SetScore(int newScore = 0)
	{
		textField.text = newScore.ToString();
	}

	/// <summary>
	/// For example, adding 10 with a change time of 0.25 shows the old total plus floor(elapsed /
	/// 0.25 * 10), so plus 4 after 0.1 seconds. The loop stops when the time has passed or the
	/// logic is paused, and then the full score is shown.
	/// </summary>
	private IEnumerator PerformScoreCount(int scoreAdd)
	{
		int accumulatedScore = score - scoreAdd;
		float accumulatedTime = 0f;
		int currentScore = 0;
		while(accumulatedTime < scoreChangeTime && !logic.Paused)
		{
			accumulatedTime += Time.deltaTime;
			int tempScore = (int) Math.Floor((accumulatedTime / scoreChangeTime) * scoreAdd);
			if (tempScore > currentScore)
			{
				accumulatedScore += tempScore - currentScore;
				currentScore = tempScore;
				SetScore(accumulatedScore);
			}
			yield return null;
		}
		SetScore(score);
		yield return null;
	}
}
