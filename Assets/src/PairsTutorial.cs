/*
 * Runs the two-tap tutorial. OnStart builds only the two tutorial cells and tiles, and each
 * tutorial tap, reported through onDinoTap, calls StartStep, which advances the step counter. Step
 * 1 shows the hint and places the hand over the first tile, step 2 moves the hand to the second
 * tile and only then makes it tappable, and the next call removes the hint, hand and cells and
 * finishes both tiles. Init must run before OnStart, because it sets the settings, the hint
 * builder and the grid size.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PairsTutorial : BaseCustomLogic
{

    private LevelFactory levelFactory;

    private PairsSettings settings;

    private int rows_count;
    private int colls_count;

    private CustomEntityComponent hint;
    private CustomEntityComponent hand;
    private CustomHintBuilder hintBuilder;

    public List<Dino> dison = new List<Dino>();

    public List<GameObject> dinos = new List<GameObject>();
    private List<GameObject> cells = new List<GameObject>();

    /// <summary>
    /// Starts at 1. OnStart makes the first call, and each of the two tutorial taps makes another,
    /// so the cleanup branch runs after the second tap.
    /// </summary>
    private int step = 1;

    public override void Init(LevelFactory levelFactory, Template currentTemplate, ScenariosObject scenario)
    {
        this.levelFactory = levelFactory;

        settings = new PairsSettings(scenario);

        hintBuilder = gameObject.AddComponent<CustomHintBuilder>();
        hintBuilder.Init(levelFactory, settings.scenarioSettings.tutorial);

        colls_count = settings.fild_size[0];
        rows_count = settings.fild_size[1];
    }

    /// <summary>
    /// Walks the full grid only to keep the same light/dark alternation as the main field, and
    /// creates cells only at the tutorial indices. With 3 rows, cell (1,1) is the fifth cell
    /// visited, after 4 flips, so it is "dark"; cell (2,1) comes after 7 flips, so it is "light".
    /// </summary>
    private void CreateField()
	{
        bool odd = false;
        Vector3 startPos = settings.fieldStartPos;
        Vector2 cellShift = settings.fieldCellShift;
        int[,] tutoruialCellInd = settings.tutoruialCellInd;

        for (int i = 0; i < colls_count; i++)
        {
            for (int j = 0; j < rows_count; j++)
            {
                if (i == tutoruialCellInd[0,0] && j == tutoruialCellInd[0,1]
                    || i == tutoruialCellInd[1,0] && j == tutoruialCellInd[1,1])
                {
                    CustomEntityComponent cell = levelFactory.GetObject("cells");
                    cell.SetState(odd ? "light" : "dark", WrapMode.Loop, false, true);
                    // For example, cell (1,1) is placed at (220 − 140, 140 − 140) = (80, 0), and
                    // cell (2,1) at (-60, 0).
                    cell.transform.position = new Vector3(startPos.x - cellShift.x * i, startPos.y - cellShift.y * j, startPos.z);
                    cells.Add(cell.gameObject);
                }
                odd = !odd;
            }
        }
    }


    private void CreateDinos() {
		                                                           
        CardComponent card = levelFactory.gameObject.GetComponent<CardComponent> ();

        Vector3 startPos = settings.dinosStartPos;
        Vector2 dinosShift = settings.dinosShift;

        int[, ] tutoruialCellInd = settings.tutoruialCellInd;

        int[] dinoTutorialIds = settings.dinoTutorialIds;

        int count = 0;

        for (int i = 0; i < colls_count; i++) {
            for (int j = 0; j < rows_count; j++) {
                if (i == tutoruialCellInd [0, 0] && j == tutoruialCellInd [0, 1]
                    || i == tutoruialCellInd [1, 0] && j == tutoruialCellInd [1, 1]) {
                    // count picks the variant id in order, so the tile at (1,1) gets
                    // dinoTutorialIds[0] and the tile at (2,1) gets dinoTutorialIds[1].
                    CustomEntityComponent dino = levelFactory.GetObject ("dinos", dinoTutorialIds[count]);
                    dino.SetState ("back_idle", WrapMode.Loop, true, true);
                    dino.transform.position = new Vector3 (startPos.x - dinosShift.x * i, startPos.y - dinosShift.y * j, startPos.z);
                    // Only the first tile can be tapped at first; the second gets its tap and
                    // touch components in step 2, which forces the tap order.
                    if (dinos.Count < 1)
                    {
                        dino.gameObject.AddComponent<TapComponent> ();
                        card.touchComponents.Add(dino.gameObject.AddComponent<TouchComponent> ());
                    }

                    Dino d = dino.gameObject.AddComponent<Dino> ();
                    // Both tutorial tiles show the same text, so the tutorial pair always matches.
                    d.SetText ("5");

                    dinos.Add (dino.gameObject);

                    count++;
                }
            }
        }
	}

    private void StartStep()
    {
        if (step == 1)
        {
            // The tutorial hint uses text key "tutorialText_0", while the main game's hint uses
            // "tutorialText_1".
            string s = "tutorialText_" + 0;
            hand = levelFactory.GetObject("hand");
            hand.SetState("default", WrapMode.Loop, true, true);
            // The hand sits at the tile's local position shifted by handOffsetPos (80, -80, -10),
            // which places it beside and in front of the tile.
            hand.transform.localPosition = dinos[0].transform.localPosition + settings.handOffsetPos;
            hint = hintBuilder.BuildHint("hint", 0, s);
            step++;
        }
        else
            if (step == 2)
            {
            CardComponent card = levelFactory.gameObject.GetComponent<CardComponent> ();
            // The first tap silences the question sound before the hand moves on.
            card.StopCustomQuestionSound ();

            hand.transform.localPosition = dinos[1].transform.localPosition + settings.handOffsetPos;
                dinos[1].AddComponent<TapComponent>();
            card.touchComponents.Add(dinos[1].gameObject.AddComponent<TouchComponent>());
                step++;
            }
            else
            {
                // Reached after the second tap, once both tiles are open: the tutorial props are
                // removed and the cells are hidden.
                Object.Destroy(hint.gameObject, 0);
                Object.Destroy(hand.gameObject, 0);
            foreach (GameObject c in cells) {
                    c.SetActive(false);
                }

            foreach(GameObject go in dinos)
                {
                // Each Finish plays the success animation and deactivates the tile; the first one
                // to complete starts the main game.
                go.GetComponent<Dino>().Finish();
                }
            }
    }

    public void OnStart()
    {
            CreateField();
            CreateDinos();
        StartStep();
    }

    public void onDinoTap() {
        StartStep();
    }
}
