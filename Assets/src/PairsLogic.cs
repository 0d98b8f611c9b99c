/*
 * Runs the pairs game and exposes a static Instance through which the tiles call back. Init builds
 * the background, then either starts the tutorial or goes straight to the game, then adds the
 * progress bar. Opened tiles collect in dison: when two are open, Check compares their texts and
 * either finishes both and lights a star, or closes both. Closing tiles report through Remove,
 * which empties the lists once both have closed. The card succeeds once no active Dino remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using System.Linq;

public class PairsLogic : BaseCustomLogic
{

    /// <summary>
    /// Equals the number of pairs on the default 4×3 field, so each matched pair lights one star.
    /// </summary>
    const int STARS_COUNT = 6;

    private LevelFactory levelFactory;

    /// <summary>
    /// Set in Init. Dino depends on it for AddDino, Check, Remove, StartGame and ChackGameComplete.
    /// </summary>
    public static PairsLogic Instance;

    private CustomEntityComponent hint;
    private CardComponent card;
    public PairsTutorial tutorial;
    private PairsSettings settings;

    private int rows_count;
    private int colls_count;

    private ProgressBar progressBar;
    private CustomHintBuilder hintBuilder;

    public List<Dino> dison = new List<Dino>();
    public List<Dino> toRemove = new List<Dino>();

    public void AddDino(Dino d)
    {
        dison.Add(d);
    }

    /// <summary>
    /// A mismatched pair stays in dison until both close animations have reported. Only the second
    /// call clears the two lists.
    /// </summary>
    public void Remove(Dino d)
    {
        toRemove.Add(d);

        if (toRemove.Count == 2) {
            toRemove.Clear();
            dison.Clear();
        }
    }

    public void Check()
    {
        // The first opened tile in the main game stops the question sound, once.
        if (firstTap)
        {
            card.StopCustomQuestionSound();
            firstTap = false;
        }

        // Each tile calls Check after its open animation, so the first tile's call finds one entry
        // and does nothing; the second triggers the comparison.
        if (dison.Count == 2)
        {
            string firstValue = dison[0].text;
            if (dison.All(c => c.text == firstValue))
            {
                foreach (Dino d in dison)
                    d.Finish();
                // A match empties dison at once, whereas a mismatch leaves the clearing to Remove
                // after both tiles have closed.
                dison.Clear();
                progressBar.SwitchStar(true);
            }
            else
            {
                foreach (Dino d in dison)
                    d.Close();
            }
        }
    }

    private List<GameObject> cells = new List<GameObject>();

    public bool tutorialOn = true;
    private bool firstTap = true;

    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        Instance = this;
        this.levelFactory = levelFactory;
        card = levelFactory.gameObject.GetComponent<CardComponent>();
        // Both lists are public fields, so they are emptied here so that a new Init starts with no
        // stale tiles.
        toRemove.Clear();
        dison.Clear();

        settings = new PairsSettings(scenario);

        colls_count = settings.fild_size[0];
        rows_count = settings.fild_size[1];

        hintBuilder = gameObject.AddComponent<CustomHintBuilder>();
        hintBuilder.Init(levelFactory, settings.scenarioSettings.tutorial);

		CreateBackground ();

        if (tutorialOn)
        {
            tutorial = gameObject.AddComponent<PairsTutorial>();
            tutorial.Init(levelFactory, currentTemplate, scenario);
            tutorial.OnStart();
        }
        else
        {
            StartGame();
        }

        // The progress bar is built after the tutorial or the field, whichever path ran.
        CreateProgressBar();
    }

    public void StartGame() {
        // Clearing tutorialOn sends later tile callbacks to the matching path instead of the
        // tutorial.
        tutorialOn = false;
        CreateField();
        CreateDinos();
        CreateHint();
    }

	private void CreateBackground()
	{
		CustomEntityComponent background = levelFactory.GetObject("layers");
		background.SetState ("default", WrapMode.Loop, false, true);
		background.transform.position = new Vector3 (0, 0, 0);

		background = levelFactory.GetObject("layers", 1);
		background.SetState ("default", WrapMode.Loop, false, true);
		// The second layer uses variant 1 and sits lower at y = -296 and slightly nearer at z =
		// -1.
		background.transform.position = new Vector3 (0, -296, -1);
	}

    private void CreateField()
    {
        bool odd = false;
        Vector3 startPos = settings.fieldStartPos;
        Vector2 cellShift = settings.fieldCellShift;
        
        // With 3 rows, which is odd, each column starts with the opposite color to the previous
        // one, which gives a checkerboard: (0,0) is dark and (1,0) is light.
        for (int i = 0; i <= colls_count - 1; i++)
        {
            for (int j = 0; j <= rows_count - 1; j++)
            {
                CustomEntityComponent cell = levelFactory.GetObject("cells");
                cell.SetState(odd ? "light" : "dark", WrapMode.Loop, false, true);
                cell.transform.position = new Vector3(startPos.x - cellShift.x * i, startPos.y - cellShift.y * j, startPos.z);
                odd = !odd;
                cells.Add(cell.gameObject);
            }
        }
    }


    private void CreateDinos() {
        
        Vector3 startPos = settings.dinosStartPos;
        Vector2 dinosShift = settings.dinosShift;

        int[] dinoValsRange = settings.dinoValsRange;
        List<int> dinoVals = new List<int>();
        // 4 × 3 / 2 = 6 values, each added twice, gives 12 strings, one per cell. An odd cell
        // count would leave the queue one string short, and Dequeue throws
        // InvalidOperationException on an empty queue.
        for (int i = 0; i < colls_count * rows_count / 2; i++)
        {
            // The upper bound is exclusive, so values run from 1 to 8. Two pairs can share a
            // value, and then any two tiles with that value match.
            int dinoVal = Random.Range(dinoValsRange[0], dinoValsRange[1]);
            dinoVals.Add(dinoVal);
            dinoVals.Add(dinoVal);
        }
        System.Random rnd = new System.Random();
        // Shuffles by sorting on a random key per element, so pair partners end up at random
        // cells.
        dinoVals = dinoVals.OrderBy(c => rnd.Next()).ToList();
        Queue<string> dinoQueue = new Queue<string>();
        foreach (int v in dinoVals)
        {
            dinoQueue.Enqueue(v.ToString());
        }

        for (int i = 0; i <= colls_count - 1; i++) {
            for (int j = 0; j <= rows_count - 1; j++) {
                // The variant (0, 1 or 2) only picks the tile's look and is independent of its
                // number.
                CustomEntityComponent dino = levelFactory.GetObject ("dinos", Random.Range(0, 3));
                dino.SetState ("back_idle", WrapMode.Loop, true, true);
                // z = -3 − j, so each lower row is drawn slightly in front of the row above.
                dino.transform.position = new Vector3 (startPos.x - dinosShift.x * i, startPos.y - dinosShift.y * j, startPos.z - j);


                dino.gameObject.AddComponent<TapComponent> ();
                card.touchComponents.Add (dino.gameObject.AddComponent<TouchComponent> ());

                Dino d = dino.gameObject.AddComponent<Dino> ();
                d.SetText (dinoQueue.Dequeue());
            }
        }
    }

    private void CreateProgressBar()
    {
        ProgressBarBuilder progressBarBuilder = new ProgressBarBuilder(card, STARS_COUNT);
        progressBar = progressBarBuilder.BuildProgressBar();
        Transform t = progressBar.gameObject.transform;
        // Lifts the bar 30 units and brings it forward to z = -15.
        t.localPosition =  new Vector3(t.localPosition.x, t.localPosition.y + 30, -15);
        
    }

    private void CreateHint()
    {
        string s = "tutorialText_" + 1;
        hint = hintBuilder.BuildHint("hint_2", 0, s);
    }

    public void ChackGameComplete()
    {
        // FindObjectsOfType returns only active objects, so each finished tile drops out. The card
        // succeeds when the last of the 12 tiles calls this after deactivating.
        Dino[] allDino = GameObject.FindObjectsOfType<Dino>();
        if (allDino.Length == 0)
            card.OnCardSuccess();
    }
}
