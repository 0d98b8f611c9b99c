/*
 * Holds the match-3 tuning values as a component: grid size, layout offsets, asset and state
 * names, spawn chances, score rules, character placement and the fixed tutorial board.
 * Match3GameManager adds it and calls Init right away. Init reads scenario overrides, rebuilds the
 * character table and fills the tutorial lists. Unity's Start later scales the collision radius
 * and offsets by gameFieldScale once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match3Settings : MonoBehaviour
{
	public float gameFieldScale = 0.8f;

	//Server Settings
	public string appName = "ToyStore";

	//Field Settings
	public string background = "layers";

	public int cols = 6;
	public int rows = 6;
	public Vector2 gameFieldOffset = new Vector2(0f, 100f);

	public string cellPrefixs = "cells";
	public string cellDefaultState = "obj";
	public Vector2 cellOffset = new Vector2(5f, 5f);
	public float cellZ = -5f;
	public float tutorialCellsZ = -12f;

	//Gems Settings
	public int gemsCount = 5;
	/// <summary>
	/// Index-aligned with gemsChances; the last two names match the Rockets enum names.
	/// </summary>
	public List<string> gemNames = new List<string>{"cube", "bucket", "star", "octopus", "ball", "rocket_horizontal", "rocket_vertical"};
	public List<string> gemColors = new List<string>{"purple", "red", "green", "blue", "yellow"};

	//Counter Settings
	public Vector3 counterPos = new Vector3(0f, 370f, -15);
	public float counterSpeed = 300f;
	public int counterSize = 50;

	//Tutorial settings
	public List<int[]> [] tutorialSteps;
	[HideInInspector] public int tutorialCurStep = 0;

	public string handName = "hand";
	public Vector3 handOffset = new Vector3(50f, -70f, -12f);
	public float handMoveTime = 0.5f;
	public float tutorialGemsLightDelay;

	//cells
	public float gemFallDownTime = 0.1f; //in seconds
	public float gemZ = -10f;
	public Vector2 gemOffset = new Vector2(0f, 0f);
	public List<float> gemsChances = new List<float>{0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.01f, 0.01f}; //"cube", "bucket", "star", "octopus", "ball", "rocket_horizontal", "rocket_vertical"
	/// <summary>
	/// Five entries, one per gemColors entry by index.
	/// </summary>
	public List<float> gemsColorChances = new List<float>{0.2f, 0.2f, 0.2f, 0.2f, 0.2f};
	public float toyGemColorBoostChance = 0.1f;
	public float gemCollisionRadius = 45f;
	public List<string> defaultStates = new List<string>{"idle", "onDrow", "AfterDrow", "Fail", "Hint", "Success", "shake", "Sight"};

	public List<string> toysByColor = new List<string>{"ToyUnicorn", "ToyDoll", "ToyBear", "ToyRobot", "ToyDuck"};
	public int linesCount;
	private int toyIndex = 0;
	public int tutorialToyLines = 10;
	public int characterIndex = 0;

	public Vector2 linesMinMax = new Vector2(10, 10);
	public List<float> toysChances = new List<float>{0.2f, 0.2f, 0.2f, 0.2f, 0.2f};
	public List<float> characterChances = new List<float>{0.2f, 0.2f, 0.2f, 0.2f, 0.2f};

	/// <summary>
	/// Both lists hold seven entries, matched by index.
	/// </summary>
	public List<string> toyBoxedStates = new List<string> {"box_idle", "box_onDrow", "box_AfterDrow", "box_Fail", "box_Hint", "box_Success", "box_shake"};
	public List<string> toyStates = new List<string> {"idle", "onDrow", "afterDrow", "fail", "idle", "onCardSuccess", "shake"};

	public string connectorName = "connector";
	public float connectorZ = -8f;
	public string connectorDefaultState = "obj";

	//Logic Counter
	public int scoresAdd = 10;
	public int rocketCoef = 2;
	public int toyCoef = 2;
	/// <summary>
	/// Keys are move-count thresholds and values are bonus scores, read by
	/// Match3GameManager.AddMovesScore.
	/// </summary>
	public Dictionary<int, int> movesScores = new Dictionary<int, int>{{5, 1000}, {10, 500}, {100, 300}};

	//Characters Settings
	public List<string> characterNames = new List<string>{"weldano", "Beaver", "Panda", "Pig", "Squirrel", "Wolf"};
	public List<string> characterStates = new List<string>{"idle", "onStart", "afterUnlock"};
	public List<string> weldanoSuccessStates = new List<string>{"onCardSuccess"};
	public List<string> characterToySuccessStates = new List<string>{"unicorn_onCardSuccess", "doll_onCardSuccess", "car_onCardSuccess", "robo_onCardSuccess", "duck_onCardSuccess"};

	public List<int> tutorilaColors;
	public List<int> tutorialGems;

	/// <summary>
	/// The states and successStates fields keep the list references passed in, so characters built
	/// from the same list share it.
	/// </summary>
	public struct Character 
	{
		public string name;
		public List<string> states;
		public List<string> successStates;
		public Vector3 position;

		public Character(string n, List<string> sts, List<string> scsStates, Vector3 pos)
		{
			name = n;
			states = sts;
			successStates = scsStates;
			position = pos;
		}
	}
	public List<Character> characters = new List<Character>();

	public void Init(ScenariosObject scenario)
	{
		// When the scenario vars convert to null, the defaults of 5 by 5 apply.
		scenarioSettings = ScenarioParamsConverter.ConvertJVars<ScenarioSettings> (scenario.jVars) ?? new ScenarioSettings ();
		AddCharacters ();
		TutorialSettings ();
	}

	/// <summary>
	/// Multiplies in place, so it must run only once. At 0.8, radius 45 becomes 36, gameFieldOffset
	/// (0, 100) becomes (0, 80) and cellOffset (5, 5) becomes (4, 4).
	/// </summary>
	private void ApplyGameFieldScale()
	{
		gemCollisionRadius *= gameFieldScale;
		gameFieldOffset *= gameFieldScale;
		cellOffset *= gameFieldScale;
		gemOffset *= gameFieldScale;
	}

	private void Start()
	{
		ApplyGameFieldScale ();
	}

	/// <summary>
	/// Resets the name and state lists to their defaults, overwriting any edited values, then
	/// appends one Character per name. The positions array has six entries, one for each name. Only
	/// index 0 gets weldanoSuccessStates; the rest share one toy success list, and all share the
	/// same characterStates list.
	/// </summary>
	private void AddCharacters()
	{
		characterNames = new List<string>{ "weldano", "Beaver", "Panda", "Pig", "Squirrel", "Wolf" };
		characterToySuccessStates = new List<string>{ "unicorn_onCardSuccess", "doll_onCardSuccess", "car_onCardSuccess", "robo_onCardSuccess", "duck_onCardSuccess" };
		characterStates = new List<string>{ "idle", "onStart", "afterUnlock" };
		weldanoSuccessStates = new List<string>{ "onCardSuccess" };

		Vector3[] positions = new Vector3[]
		{
			new Vector3(150f, -350f, -19),
			new Vector3(-180f, -370f, -17),
			new Vector3(-180f, -360f, -17),
			new Vector3(-180f, -360f, -17),
			new Vector3(-180f, -380f, -17),
			new Vector3(-180f, -360f, -17)
		}; 

		for (int i = 0; i < characterNames.Count; ++i)
		{
			if (i == 0)
				characters.Add(new Character(characterNames[i], characterStates, weldanoSuccessStates, positions[i]));
			else
				characters.Add(new Character(characterNames[i], characterStates, characterToySuccessStates, positions[i]));
		}
	}

	public enum Rockets
	{
		rocket_horizontal,
		rocket_vertical
	}

	public enum BonusType
	{
		rocket
	}

	public enum Sounds
	{
		ToyExplosion,
		LineExplosion,
		ToySelect,
		RefillEmptyCells,
		BoxNumberChanged,
		ToyUnselect,
		GemShake,
		BoxExplosion,
		RocketFly,
		ToyIdleGlow,
		Counter,
		Hand1,
		Hand2,
		Hand3,
	}

	public int ToyIndex
	{
		get
		{
			return toyIndex;
		}
		set
		{
			toyIndex = value;
		}
	}

	/// <summary>
	/// Builds the tutorial's colour and gem tables row by row, then three tutorial steps made of
	/// two-int entries.
	/// </summary>
	private void TutorialSettings()
	{
		tutorilaColors = new List<int>();
		// This local shadows the toyIndex field and reads the manager's value, so
		// Match3GameManager.Instance must be set before Init.
		int toyIndex =  Match3GameManager.Instance.ToyIndex;
		int[] arrayCol = new int[]{ 0, 1, 2, 3, 4 };
		// Rotates the colour order left once per toy index. With 2 the array becomes {2, 3, 4, 0,
		// 1}, so Purple is 2 and Blue is 0. A value of 5 returns to the start, and zero or
		// negative values leave it unchanged.
		for (int i = 0; i < toyIndex; i++)
		{
			int tmp = arrayCol[0];
		    for (int j = 0; j < arrayCol.Length - 1; j++)
		        arrayCol[j] = arrayCol[j + 1];
		    arrayCol[arrayCol.Length - 1] = tmp;
		}
		int Purple = arrayCol[0];
		int Red = arrayCol[1];
		int Green = arrayCol[2];
		int Blue = arrayCol[3];
		int Yellow = arrayCol[4];
		// Each list is one row of six, so both tables hold 36 entries; the -1 and -2 entries are
		// kept as given.
		List<int> iter1 = new List<int>{ Yellow, Purple, Red, -1, Blue, Yellow};
		List<int> iter2 = new List<int>{ Green, Purple, Yellow, Purple, Yellow, Blue};
		List<int> iter3 = new List<int>{ Yellow, Green, Blue, Green, Green, Purple};
		List<int> iter4 = new List<int>{ Blue, Purple, Purple, Purple, Yellow, Red};
		List<int> iter5 = new List<int>{ Green, Red, Red, Yellow, Red, Blue};
		List<int> iter6 = new List<int>{ Purple, Purple, Green, Purple, Purple, Yellow};
		tutorilaColors.AddRange (iter1);
		tutorilaColors.AddRange (iter2);
		tutorilaColors.AddRange (iter3);
		tutorilaColors.AddRange (iter4);
		tutorilaColors.AddRange (iter5);
		tutorilaColors.AddRange (iter6);

		tutorialGems = new List<int> ();
		List<int> iter7 = new List<int>{ 1, 2, 4, 5, 0, 1};
		List<int> iter8 = new List<int>{ 4, 3, 1, 3, 1, 0};
		List<int> iter9 = new List<int>{ 1, 4, 0, 1, 2, 3};
		List<int> iter10 = new List<int>{ 0, 2, -2, 2, 1, 3};
		List<int> iter11 = new List<int>{ 4, 3, 3, 2, 3, 0};
		List<int> iter12 = new List<int>{ 0, 2, 4, 2, 0, 1};
		tutorialGems.AddRange (iter7);
		tutorialGems.AddRange (iter8);
		tutorialGems.AddRange (iter9);
		tutorialGems.AddRange (iter10);
		tutorialGems.AddRange (iter11);
		tutorialGems.AddRange (iter12);



		// Three steps holding four, three and three pairs; tutorialCurStep starts at 0.
		tutorialSteps = new List<int[]>[3];
		tutorialSteps [0] = new List<int[]> ();

		tutorialSteps [0].Add (new int[]{1, 2});
		tutorialSteps [0].Add (new int[]{0, 3});
		tutorialSteps [0].Add (new int[]{1, 4});
		tutorialSteps [0].Add (new int[]{0, 5});

		tutorialSteps [1] = new List<int[]> ();

		tutorialSteps [1].Add (new int[]{3, 1});
		tutorialSteps [1].Add (new int[]{3, 2});
		tutorialSteps [1].Add (new int[]{3, 3});

		tutorialSteps [2] = new List<int[]> ();

		tutorialSteps [2].Add (new int[]{2, 1});
		tutorialSteps [2].Add (new int[]{3, 2});
		tutorialSteps [2].Add (new int[]{2, 3});
	}

	/// <summary>
	/// Character is a struct, so a name with no match returns a default value whose name and lists
	/// are null.
	/// </summary>
	public Character FindCharacter(string name)
	{
		return characters.Find(c => c.name == name);
	}

	public ScenarioSettings scenarioSettings;
	/// <summary>
	/// Filled from the scenario's jVars in Init. Its cols and rows are separate fields from the
	/// ones above.
	/// </summary>
	public class ScenarioSettings
	{
		public int cols = 5;
		public int rows = 5;
	}
}
