/*
 * Shows the game score as a text object that the view creates. The score starts at the game
 * manager's value. SetTargetScore only stores a new target. The next Update copies it straight
 * into score and rewrites the text, with no counting animation. OnDestroy removes the text object.
 */
using System;
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;

public class Match3GUICounter
{
	public Match3GUICounter(Match3GameManager gameManager)
	{
		this.gui = gameManager.view;
		this.score = gameManager.Scores;
		this.targetScore = this.score;
		this.CreateTextObj();
	}

	private void CreateTextObj()
	{
		this.textObject = this.gui.CreateCounterText();
		this.textComp = this.textObject.GetComponentInChildren<Text>();
		// When the current language's name is "Zh", the text switches to Unity's built-in Arial
		// font.
		if (Localization.CurrentLanguage.ToString() == "Zh")
		{
			this.textComp.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		}
		this.SetCurrentScoreText();
	}

	public void OnDestroy()
	{
		if (this.textObject != null)
		{
			UnityEngine.Object.Destroy(this.textObject);
		}
	}

	public void SetTargetScore(float tScore)
	{
		this.targetScore = tScore;
	}

	private void SetCurrentScoreText()
	{
		if (this.textComp != null)
		{
			// The cast truncates toward zero, so a score of 12.9 shows as "12".
			this.textComp.text = ((int)this.score).ToString();
		}
	}

	public void Update()
	{
		// If no Text component was found at creation, the lookup is retried each frame until one
		// appears.
		if (this.textComp == null)
		{
			this.textComp = this.textObject.GetComponentInChildren<Text>();
			this.SetCurrentScoreText();
		}
		// Floats are compared exactly. Any change in the target jumps the shown value in one step.
		if (this.targetScore != this.score)
		{
			this.score = this.targetScore;
			this.SetCurrentScoreText();
		}
	}

	private Match3View gui;

	private GameObject textObject;

	private Text textComp;

	public float score;

	public float targetScore;
}
