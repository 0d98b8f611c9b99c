/*
 * Holds layout positions, scales, entity names and tuning constants for the bubble game. Fixed
 * values are field initializers, while the positions that depend on the screen are computed in the
 * constructor from the main camera's orthographic height, so Camera.main must exist when an
 * instance is made. The nested classes give the text styles for the score and bonus labels.
 */
using System.Collections.Generic;
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;

public class BubbleNumberSettings
{
	public Vector3 backgroundPosition = new Vector3(0f, 0f, 1001f);
	public Vector3 leftWallPosition   = new Vector3(-340f, 160f, 993f);
	public Vector3 leftWallScale      = new Vector3(-1.25f, 1.25f, 1f);
	public Vector3 rightWallScale     = new Vector3(1.25f, 1.25f, 1f);
	public Vector3 coversScale        = new Vector3(1.25f, 1.5f, 1f);
	public Vector3 rightWallPosition  = new Vector3(340f, 160f, 993f);

	public Vector3 ballScale = new Vector3(0.92f, 0.92f, 1f);
	public Vector3 slingRopePosition  = new Vector3(-20f, -20f, 995f);
	public Vector3 slingHandleOffset  = new Vector3(0f, -26f, 0f);
	public Vector3 slingScale = new Vector3(0.7f, 0.7f, 1f);
	public Vector3 tutorialScale = new Vector3(0.75f, 0.75f, 1f);

	public const float BALL_OFFSET     = 72f;
	public const float BALL_HIDE_OFFSET = 8f;
	public const int MIN_CELL_MATCH = 3;
	public const int MIN_MESSAGE_MATCH = 4;
	public const int TUTORIALS_COUNT   = 2;
	public const int INITIAL_SCORE     = 30;
	public const float SCORE_CHANGE_TIME = 0.25f;

	public const int FULL_ROWS  = 4;
	public const int ROWS  = 9;
	public const int COLS  = 8;
	/// <summary>
	/// Top and bottom reference heights, set only in the constructor, that all screen-relative
	/// positions are offset from.
	/// </summary>
	private      float maxY;
	private      float minY;

	public const float WALL_BOTTOM = -105f;
	public const float RIGHT_X = 288f;
	public const float LEFT_X  = -288f;
	public const float PATH_OFFSET     = 50f;
	public const float DOT_Z           = 991f;
	public const float MOVE_SPEED      = 1500f;
	public const int   BONUS_COUNT     = 3;
	public const int   BALLS_COUNT     = 4;
	public const float TEXT_OFFSET     = 200f;

	public Vector3 scorePosition;
	public Vector3 topCoverPosition;
	public Vector3 bottomCoverPosition;
	public Vector3 bonusCoverPosition;
	public Vector3 weldanoPosition;
	public Vector3 aimPosition;
	public Vector3 ballPosition;
	public Vector3 slingPosition;
	public Vector3 textFieldPosition;
	public Vector3 tutorialPosition;
	public List<Vector3> bonusPlugPositions;

	/// <summary>
	/// These lists share one bonus order, index 0 to 2; the plug names are also used for the three
	/// bonus balls.
	/// </summary>
	public List<string> bonusPlugNames = new List<string> { "bonus_plug_pepper", "bonus_plug_bomb", "bonus_plug_candy" };
	public List<string>   bonusNames = new List<string> { "bonus_pepper", "bonus_bomb", "bonus_candy" };
	public List<string>   bonusBalls = new List<string> { "Chilly", "Bomb", "RainbowBubble" };
	public List<string>   colors = new List<string> { "yellow", "green", "blue", "red" };
	public List<string>   messages = new List<string> { "Good", "Perfect", "Awesome", "Super" };
	/// <summary>
	/// Message index for each tutorial step, read with the step counter minus one.
	/// </summary>
	public List<int>      messageIndexes = new List<int> { 0, 2 };

	/// <summary>
	/// The visible height is capped at 1136. For example, an orthographic size of 568 gives a
	/// height of 1136, so maxY = 568 * 0.9 = 511.2 and minY = -568 * 0.78 = -443.04, which puts
	/// ballPosition at y -278.04. Taller screens give the same values, and shorter ones pull
	/// everything toward the center.
	/// </summary>
	public BubbleNumberSettings()
	{
		float height = 2f*Camera.main.orthographicSize;
		float resultHeight = Mathf.Min(height, 1136f);
		maxY = (resultHeight/2) * 0.9f;
		minY = (-resultHeight/2) * 0.78f;

		scorePosition = new Vector3(0, maxY + 6, 990f);
		topCoverPosition = new Vector3(0f, maxY + 30f, 992f);
		bottomCoverPosition = new Vector3(0, minY - 27f, 999f);
		bonusCoverPosition = new Vector3(0, minY - 10f, DOT_Z);
		weldanoPosition = new Vector3(-220f, minY + 169f, 901f);
		aimPosition = new Vector3(0, minY + 205, 990f);
		ballPosition = new Vector3(0f, minY + 165f, 990f);
		slingPosition = new Vector3(0f, minY + 155f, 998f);
		textFieldPosition = new Vector3(-200f, minY - 43f, 904f);
		tutorialPosition = new Vector3(PATH_OFFSET, minY + 105f, 800f);
		bonusPlugPositions = new List<Vector3>
		{
			new Vector3(-176f, minY - 13f, 905f),
			new Vector3( 4f,       minY - 29f, 905f),
			new Vector3( 176f,     minY - 19f, 905f)
		};
	}

	public class ScoreTextSettings : StandaloneTextSettings
	{
		public ScoreTextSettings()
		{
			fontColor = Color.white;
			characterSize = 10f;
			fontSize = 50;
			textAnchor = TextAnchor.MiddleCenter;
			textAlignment = TextAlignment.Center;
		}
	}

	public class BonusTextSettings : StandaloneTextSettings
	{
		public BonusTextSettings()
		{
			fontColor = new Color(1f, 0.92f, 00, 1f);
			characterSize = 15f;
			// Reuses INITIAL_SCORE, so the bonus labels use font size 30.
			fontSize = INITIAL_SCORE;
			textAnchor = TextAnchor.MiddleCenter;
			textAlignment = TextAlignment.Center;
		}
	}
}
