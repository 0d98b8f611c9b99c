/*
 * Fixed layout for the pairs game plus scenario values converted from jVars, with a default
 * ScenarioSettings used when the conversion yields null.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PairsSettings
{
    //настройки, требующиеся для првоерки результата (и хололный старт)
    public ScenarioSettings scenarioSettings;

    /// <summary>
    /// Holds {columns, rows}: 4 × 3 gives 12 cells and 6 pairs. The product must be even so that
    /// every tile gets a partner.
    /// </summary>
    public int[] fild_size = new int[] { 4, 3 };
    /// <summary>
    /// Passed to the integer Random.Range, whose upper bound is exclusive, so tile values run from
    /// 1 to 8.
    /// </summary>
    public int[] dinoValsRange = new int[] { 1, 9 };
    /// <summary>
    /// Each row is {column, row}, so the two tutorial tiles sit at column 1, row 1 and column 2,
    /// row 1.
    /// </summary>
    public int[, ] tutoruialCellInd = new int[, ] { { 1, 1 }, { 2, 1 } };
    /// <summary>
    /// Variant ids for the two tutorial tiles, used in the order the grid loop meets the tutorial
    /// cells.
    /// </summary>
    public int[] dinoTutorialIds = new int[] { 1, 2 };

    //logic
    public Vector3 fieldStartPos = new Vector3(220, 140, -2);
    public Vector2 fieldCellShift = new Vector2(140, 140);
    public Vector3 dinosStartPos = new Vector3(215, 140, -3);
    public Vector2 dinosShift = new Vector2(140, 140);
    public Vector3 handOffsetPos = new Vector3(80,-80,-10);

    //hint
    public Vector3 hintPos = new Vector3(0, 266, -8);

    public PairsSettings(ScenariosObject scenario)
    {
        scenarioSettings = ScenarioParamsConverter.ConvertJVars<ScenarioSettings>(scenario.jVars) ?? new ScenarioSettings();
    }

    public class ScenarioSettings
    {
        public int starsCount = 6;
        public int math_range = 2;
        public int question = 2;
        public int question_range = 2;
        //Texts
        public Dictionary<string, string> tutorial;
    }
}
