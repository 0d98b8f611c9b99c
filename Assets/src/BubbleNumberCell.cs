/*
 * Holds the state of one grid cell and handles what happens to its ball when it is matched or
 * detached. Clear and Drop play an animation on the ball, may award the cell's score, then free
 * the cell. SetState routes the animation and always subscribes the ball to the field controller,
 * which waits for every such ball before settling the shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleNumberCell
{
	public bool isEmpty = true;
	public Vector3 position;
	public List<BubbleNumberCell> neighbours = new List<BubbleNumberCell>();
	public bool isMatched;
	public bool isNeighbour;
	public bool isVerified;
	public BubbleBall ball;
	public BubbleNumberRow row;
	public int col;
	public bool hasBonus;
	public int bonusIndex;
	private int score = 30;
	private BubbleNumberLogic logic;

    public BubbleNumberCell(BubbleNumberLogic logic)
	{
		this.logic = logic;
		SetScore(30);
	}

	private Texture2D GetScoreTexture(string text)
	{
		// One score texture is cached on logic and shared by all cells. It is built from the first
		// text requested, and later calls return it whatever text they pass.
		var texture = logic.scoreTexture;
		if (texture == null)
		{
			logic.scoreTexture = ball.entity.GetTextureWithText(text);
			return logic.scoreTexture;
		}
		return texture;
	}

	public void Free()
	{
		isEmpty = true;
		isMatched = false;
		hasBonus = false;
	}

	public void Clear(BubbleNumberCell currentCell)
	{
		if (hasBonus)
		{
			Drop();
			return;
		}

		// When the ball that triggered the clear has color -1, every other cleared cell plays
		// "chilly" without scoring. Otherwise the ball bangs, shows the score texture and adds its
		// score.
		if (currentCell.ball && currentCell.ball.color == -1 && this != currentCell)
		{
		    SetState("chilly");
		}
		else
		{
			var normText = score.ToString();
			var texture = GetScoreTexture(normText);
		    SetState("bang");
		    ball.entity.ApplyTexture(texture);
		    logic.scoreBoard.AddScore(score);
		}
        Free();
		ball = null;
	}

	public void Drop(bool setText = false)
	{
		// The bonus is stored back in the controller before Free resets hasBonus.
		if (hasBonus)
		{
			logic.bonusController.AddBonus(bonusIndex, ball.gameObject);
		}

		SetState("falldown");

		if (setText && !hasBonus)
		{
			var normText = score.ToString();
			var texture = GetScoreTexture(normText);
		    ball.entity.ApplyTexture(texture);
			logic.scoreBoard.AddScore(score);
		}

        Free();
		ball = null;
	}

    public void SetState(string state)
    {
        // Plain balls go through BubbleBall.SetState, which plays the labelled animation and then
        // pools the ball. The bomb state and bonus cells set the entity state directly instead.
        if (state != "bomb" && !hasBonus)
		{
			ball.SetState(state);
		}
		else
		{
			ball.entity.SetState(state, WrapMode.Once, false, true, true);
		}

		ball.SubscribeForEvent();
	}

	public void SetScore(int score)
	{
		this.score = score;
	}
}
