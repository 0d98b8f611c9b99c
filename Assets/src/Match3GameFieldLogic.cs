/*
 * Builds the game board. It picks a central cell for the toy gem, creates a row-major grid of
 * cells linked to their four neighbours, then fills every cell with a gem. Gems are either drawn
 * at random from cumulative chance lists or read from fixed tutorial lists. Init reads
 * Match3Logic.Instance and its Settings, so both must be set first. Generate's order matters: the
 * toy position is chosen before the cells (which mark it with value -1), and cells exist before
 * gems, because each new gem is placed in cells[gemCounter - 1]. GenerateGem is public so refills
 * can add gems to the same list and id sequence later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3GameFieldLogic {
    private Match3Settings settings;

    private int cols;
    private int rows;
    /// <summary>
    /// center_i is the toy's row and center_j its column, both set by GenerateToyGem.
    /// </summary>
    private int center_i;
    private int center_j;
    /// <summary>
    /// Next gem id; it keeps counting past rows * cols as refills call GenerateGem.
    /// </summary>
    private int gemCounter;
    private int cellCounter;

    private Match3Logic logic;

    private List<Match3CellLogic> cells;
    private List<Match3GemLogic> gems;

    /// <summary>
    /// Cumulative (running-sum) chance lists, each ending near 1, consumed by
    /// Match3Logic.GetRandomIndex.
    /// </summary>
    private List<float> normalGemChances;
    private List<float> normalColorChances;

    public Match3GameFieldLogic() {
    }

    public void Init() {
        logic = Match3Logic.Instance;
        settings = logic.Settings;
        SetNormalChances();

        cols = settings.cols;
        rows = settings.rows;

        Generate();
    }

    public void SetNormalChances() {
        normalGemChances = NormalizeChances(settings.gemsChances);
        normalColorChances = NormalizeChances(settings.gemsColorChances, true);
    }

    public void Generate() {
        GenerateToyGem();
        GenerateCells();
        if (Match3GameManager.Instance.IsTutorialOn) {
            GenerateFixedFieldGems(settings.tutorilaColors, settings.tutorialGems);
        }
        else {
            GenerateGems();
        }
    }

    public int Cols() {
        return cols;
    }

    public int Rows() {
        return rows;
    }

    private void GenerateCells() {
        cells = new List<Match3CellLogic>();
        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < cols; col++) {
                Match3CellLogic newCell = new Match3CellLogic();
                newCell.SetId(cellCounter);
                newCell.SetRow(row);
                newCell.SetCol(col);
                newCell.SetValue(0);
                // The toy's cell gets value -1; every other cell starts at 0.
                if (row == center_i && col == center_j) {
                    newCell.SetValue(-1);
                }
                cells.Add(newCell);
                cellCounter++;
            }
        }
        // Runs only after all cells exist, since neighbour lookups index into cells.
        SetUpNeighbourhood();
    }

    /// <summary>
    /// Row-major index: with 6 columns, row 2, col 3 gives 2 * 6 + 3 = 15. Any coordinate off the
    /// board gives -100, so callers only need to test for a negative result.
    /// </summary>
    public int GetIndexByColRow(int row, int col) {
        if (col < 0 || row < 0 || col > cols - 1 || row > rows - 1) {
            return -100;
        }
        return row * cols + col;
    }

    Match3CellLogic GetCellByColRow(int row, int col) {
        int index = GetIndexByColRow(row, col);
        if (index < 0) {
            return null;
        }
        return cells[index];
    }

    /// <summary>
    /// Edge cells get null for neighbours that fall off the board, because GetCellByColRow returns
    /// null there.
    /// </summary>
    private void SetUpNeighbourhood() {
        for (int i = 0; i < cells.Count; i++) {
            Match3CellLogic cell = cells[i];
            int row = cell.GetRow();
            int col = cell.GetCol();
            cell.SetTopNeighbour(GetCellByColRow(row - 1, col));
            cell.SetBottomNeighbour(GetCellByColRow(row + 1, col));
            cell.SetLeftNeighbour(GetCellByColRow(row, col - 1));
            cell.SetRightNeighbour(GetCellByColRow(row, col + 1));
        }
    }

    /// <summary>
    /// Picks a middle index for a board side of size val. Random.Range(0, 99) yields 0..98, so
    /// dividing by 50 gives 0 or 1. For val 8 the result is 3 or 4, the two central indices, while
    /// an odd size such as 7 gives its single centre, 3.
    /// </summary>
    private int GetRandMiddleValue(int val) {
        int res = 0;
        if (val % 2 == 0) {
            res = val / 2 + UnityEngine.Random.Range(0, 99) / 50 - 1;
        } else {
            res = val / 2;
        }

        return res;
    }

    private void GenerateToyGem() {
        center_i = GetRandMiddleValue(rows);
        center_j = GetRandMiddleValue(cols);
    }

    /// <summary>
    /// Requires gems to exist, so Generate must have run. The gem is added to the shared gems list
    /// but not placed in a cell here.
    /// </summary>
    public Match3GemLogic GenerateGem() {
        Match3GemLogic newGem = new Match3GemLogic();
        List<int> vals = GenerateRandomGemValue();
        newGem.Value = vals[0];
        newGem.Color = vals[1];
        newGem.SetId(gemCounter);
        gems.Add(newGem);
        gemCounter++;
        return newGem;
    }

    private void GenerateGems() {
        gems = new List<Match3GemLogic>();
        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < cols; col++) {
                // A random gem is drawn even for the toy's cell and then overwritten, so the toy
                // consumes one random draw like any other cell.
                Match3GemLogic newGem = GenerateGem();
                if (center_i == row && center_j == col) {
                    newGem.IsBonus = true;
                    newGem.Type = "toy";
                    newGem.BlockCounter = settings.linesCount;
                    newGem.Value = settings.ToyIndex + 100;
                    newGem.Color = settings.ToyIndex;
                }
                // GenerateGem has just incremented gemCounter, so gemCounter - 1 equals row * cols
                // + col on a fresh field.
                newGem.Cell = cells[gemCounter-1];
                cells[gemCounter - 1].SetGem(newGem);
            }
        }
    }

    /// <summary>
    /// Both lists are read in row-major order by gem index and need at least rows * cols entries. A
    /// type value of -2 turns that cell's gem into the toy, keeping its listed color.
    /// </summary>
    private void GenerateFixedFieldGems(List<int> colorVals, List<int> typeVals) {
        gems = new List<Match3GemLogic>();
        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < cols; col++) {
                Match3GemLogic newGem = new Match3GemLogic();

                newGem.Value = typeVals[gemCounter];
                newGem.Color = colorVals[gemCounter];
                if(newGem.Value == -2) {
                    newGem.IsBonus = true;
                    newGem.Type = "toy";
                    newGem.BlockCounter = settings.tutorialToyLines;
                    newGem.Value = newGem.Color + 100;
                }

                newGem.SetId(gemCounter);
                gems.Add(newGem);

                gemCounter++;
                newGem.Cell = cells[gemCounter - 1];
                cells[gemCounter - 1].SetGem(newGem);
            }
        }
    }

    /// <summary>
    /// Turns weights into a cumulative list. For colors outside the tutorial, the toy color's
    /// weight grows by toyGemColorBoostChance times the total: weights [1,1,1,1], boost 0.5 and toy
    /// index 0 give copy [3,1,1,1], sum 6 and result [0.5, 0.667, 0.833, 1.0]. In the tutorial the
    /// toy color's weight is set to 0.001 instead, so it is almost never drawn.
    /// </summary>
    private List<float> NormalizeChances(List<float> chances, bool colors = false) {
        List<float> cum = new List<float>();

        // Works on a copy so the settings lists keep their raw weights.
        List<float> copy = new List<float>(chances);
        if(Match3GameManager.Instance.IsTutorialOn && colors) {
            copy[Match3GameManager.Instance.ToyIndex] = 0.001f;
        }

        float sum = 0;
        for (int i = 0; i < copy.Count; i++) {
            sum += copy[i];
        }
        if (colors && !Match3GameManager.Instance.IsTutorialOn) {
            int toyIndex = settings.ToyIndex;
            copy[toyIndex] += settings.toyGemColorBoostChance * sum;
            sum += settings.toyGemColorBoostChance * sum;
        }

        float sumNormalized = 0;
        for (int i = 0; i < chances.Count; i++) {
            sumNormalized += copy[i] / sum;
            cum.Add(sumNormalized);
        }

        // Allows a little float slack above 1 before logging.
        if (sumNormalized > 1.01) {
            Debug.LogError(string.Format("Gem chances sum {0} is greater than 1!", sumNormalized));
        }

        return cum;
    }

    public int GenerateRandomColor() {
        return logic.GetRandomIndex(normalColorChances); 
    }

    /// <summary>
    /// Returns [type, color]. Type indices below 5 get a random color; others get color -1, which
    /// Match3LogicCheckMoves treats as matching any line.
    /// </summary>
    private List<int> GenerateRandomGemValue() {
        List<int> vals = new List<int>();
        int index = logic.GetRandomIndex(normalGemChances);
        vals.Add(index);
        if(index < 5) {
            vals.Add(GenerateRandomColor());
        }
        else {
            vals.Add(-1);
        }
        return vals; 
    }

    /// <summary>
    /// Returns the live list; actions move gems between its cells in place.
    /// </summary>
    public List<Match3CellLogic> GetCells() {
        return cells;
    }

    /// <summary>
    /// Also live: Match3LogicRemoveGems removes gems from it directly.
    /// </summary>
    public List<Match3GemLogic> GetGems() {
        return gems;
    }
}
