/*
 * Keeps a bubble-shooter grid of nine staggered rows and resolves each shot that lands in it.
 * GenerateField first lays out even-indexed rows of eight cells and odd-indexed rows of seven,
 * shifted half a cell right. VerifyTargetCell handles a landed ball: it finds the colour cluster
 * or bonus area, clears it or plays a failed shot, then drops balls that no longer reach row 0
 * through neighbour links. OnBubbleBallStuck then decides whether the grid shifts down under a
 * fresh top row and passes the next ball colour to the logic object. Every shift rebuilds allCells
 * in top-down order and recomputes all neighbour lists, which the matching and hanging checks
 * depend on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleNumberField {

    /// <summary>
    /// Indexed [row, col]. A seven-cell row leaves slot 7 unused, and GenerateTempField nulls that
    /// slot.
    /// </summary>
    public BubbleNumberCell[,] cells;
    /// <summary>
    /// Flat list of cells in row-major order from row 0 downward. IsEmptyField, the pepper and
    /// candy sweeps, the hanging check and NextRowLast all iterate it.
    /// </summary>
    public List<BubbleNumberCell> allCells = new List<BubbleNumberCell>();

    /// <summary>
    /// Cells to clear for the current shot. It is emptied at the end of RemoveHangingBalls, or
    /// earlier on a failed match.
    /// </summary>
    private List<BubbleNumberCell> matchedCells = new List<BubbleNumberCell>();
    /// <summary>
    /// Balls bordering the cleared area. BangMatchedNeighbours only plays their "bomb" state; they
    /// are not removed.
    /// </summary>
    private List<BubbleNumberCell> matchedNeighbours = new List<BubbleNumberCell>();
    private List<BubbleNumberCell> cellsToDrop = new List<BubbleNumberCell>();
    
    private float rowDistance;
    private float rowOffset;
    private float startX;
    private float startY;
    /// <summary>
    /// Extra top rows still owed after the field emptied. While this is positive, each
    /// OnBubbleBallStuck call builds one row instead of issuing a new ball.
    /// </summary>
    private int rowsToBuild;
    /// <summary>
    /// Counts steps 1 to 9 in CreateRow. Multiples of 3 add a row, and 9 also places a bonus before
    /// the count resets.
    /// </summary>
    private int stepCounter;
    private BubbleNumberLogic logic;
    /// <summary>
    /// Cell where the latest shot landed. VerifyTargetCell sets it, and the matching and game-over
    /// checks read it.
    /// </summary>
    private BubbleNumberCell currentCell;

    private BubbleNumberRow[] rows = new BubbleNumberRow[9];

    public BubbleNumberField(BubbleNumberLogic logic)
    {
        this.logic = logic;
        cells = new BubbleNumberCell[9, 8];
        // Layout pitch: columns are 72 apart, rows 62 apart, and odd rows are offset by 36, half a
        // column.
        rowDistance = 62f;
        rowOffset = 36f;
        float width = 504f;
        float callsY = logic.topCover.GetComponent<SwfWrapper>().ContentRect.yMin;

        // 504 is 7 × 72, the span between the first and last centres of an eight-cell row, so
        // startX centres that row on the top cover's x. startY sits 28 below the top of the
        // cover's content rect.
        startX = logic.settings.topCoverPosition.x - width / 2;
        startY = callsY - 36 + 8;
        
        GenerateField();
    }

    public void OnBubbleBallStuck()
    {
        // Integer Random.Range excludes the upper bound, so the colour is 0 to 3.
        int nextShootColorIndex = Random.Range(0, 4);
        if (logic.IsTutorialOn)
        {
            // A counter of 1 gives colour 3 and a counter of 2 gives colour 2. CreateCellBall
            // seeded tutorial rows 2 and 3 with a colour equal to the row number, so the hinted
            // row matches the ball.
            nextShootColorIndex = 4 - logic.tutorialHandler.tutorialCounter;
            FirstTutorialShoot(nextShootColorIndex);
        }
        else
        {
            if (BallOnLastRow())
            {
                logic.SubmitGameOver();
                return;
            }

            // Returns before SetNewBall. The new row's balls get SubscribeForEvent because
            // generateFewRows is true.
            if (rowsToBuild > 0)
            {
                rowsToBuild--;
                GenerateTempField(true);
                return;
            }

            // Example: the field is empty and stepCounter is 4, so the next step is 5 and adds no
            // row. rowsToBuild becomes 2 and one row is built now; the next two calls build one
            // each, giving three rows. If the next step would add a row anyway, CreateRow builds
            // it.
            if (IsEmptyField() && !WillGenerateNewRow())
            {
                rowsToBuild = 2;
                GenerateTempField(true);
                return;
            }

            CreateRow();
        }
        
        logic.SetNewBall(nextShootColorIndex);
    }

    private void CreateRow()
    {
        // Trace: steps 3 and 6 add a plain row, and step 9 adds a row with a bonus and then
        // resets, so the next shot counts 1. An empty field forces a row at any count. The reset
        // comes after GenerateTempField because GenerateNewRow checks stepCounter == 9.
        stepCounter++;
        if (stepCounter % 3 == 0 || IsEmptyField())
        {
            GenerateTempField();
            if (stepCounter == 9)
            {
                stepCounter = 0;
            }
        }
    }

    private bool WillGenerateNewRow()
    {
        // Repeats CreateRow's multiple-of-three test for the next call without changing the
        // counter. It ignores the empty-field case.
        return (stepCounter + 1) % 3 == 0;
    }

    private void FirstTutorialShoot(int index)
    {
        // Plays the looping hint on every ball in the row whose number equals the tutorial colour
        // index.
        foreach (BubbleNumberCell cell in allCells)
        {
            if (cell.ball != null && cell.row.number == index)
            {
                cell.ball.entity.SetState("hint", WrapMode.Loop, false, true, true);
            }
        }
    }
 
    private void GenerateField()
    {
        // Rows run downward from startY, and x advances 72 per cell. Example: row 1 starts at
        // startX + 36 and holds 7 cells. Neighbours are linked only after all rows exist, because
        // links point into later rows.
        float currentY = startY;
        for (int i = 0; i < 9; i++)
        {   
            int oddRow = i % 2;
            bool isOddRow = oddRow == 1;

            float currentX = startX;
            currentX += rowOffset * oddRow;

            Vector3 cellPosition = new Vector3(currentX, currentY, logic.settings.topCoverPosition.z);
            int colsNumber = 8 - oddRow;
            BubbleNumberRow numberRow = new BubbleNumberRow(i, isOddRow);
            rows[i] = numberRow;
            for (int j = 0; j < colsNumber; j++)
            {
                BubbleNumberCell cell = new BubbleNumberCell(logic);
                cell.position = cellPosition;
                cell.row = numberRow;
                cell.col = j;
                CreateCellBall(cell);
                allCells.Add(cell);
                cells[i, j] = cell;
                
                currentX += 72;
                cellPosition = new Vector3(currentX, currentY, logic.settings.topCoverPosition.z);
            }
            currentY -= rowDistance;
        }
        FillCellNeighbours();
    }

    private void CreateCellBall(BubbleNumberCell cell)
    {
        // Only rows 0 to 3 get balls; rows 4 to 8 start without one. In the tutorial, rows 0 and 1
        // stay random, rows 2 and 3 take their row number as colour index, and row 3 plays the
        // hint.
        int index = cell.row.number;
        int colorIndex = index;
        if (index < 4)
        {
            if (!logic.IsTutorialOn || index < 2)
            {
                colorIndex = Random.Range(0, 4);
            }
            cell.isEmpty = false;
            cell.ball = logic.ballPool.GetObject(cell.position, colorIndex, false);
            if (logic.IsTutorialOn && index == 3)
            {
                cell.ball.entity.SetState("hint", WrapMode.Loop, false, true, true);
            }
        }
    }
    
    private void GenerateTempField(bool generateFewRows = false)
    {
        // RevertRows runs first, so the isOdd and colsNumber values read below are the row
        // descriptors after Revert.
        RevertRows();
        allCells.Clear();

        // Walks from the bottom row up, so each slot is copied downward before the row above
        // overwrites it. Row 0 is refilled afterwards by GenerateNewRow.
        for (int row = 8; row > 0; row--)
        {
            var rowRef = rows[row];
            if (rowRef.isOdd)
            {
                cells[row, rowRef.colsNumber] = null;
            }
            for (int col = rowRef.colsNumber - 1; col >= 0 ; col--)
            {
                cells[row, col] = cells[row - 1, col];
                BubbleNumberCell col2 = cells[row, col];
                if (col2 != null)
                {
                    // An occupied cell reaching row 8 submits game over, but the shift still
                    // completes.
                    if (row == 8 && !col2.isEmpty)
                    {
                        logic.SubmitGameOver();
                    }
                    // Gives each moved cell a fresh list, because FillCellNeighbours only appends.
                    col2.neighbours = new List<BubbleNumberCell>();
                    col2.row = rowRef;
                    // Moves each cell one row pitch down. The ball transform follows only for
                    // occupied cells.
                    col2.position += new Vector3(0, -rowDistance, 0);
                    if (!col2.isEmpty)
                    {
                        col2.ball.cashedTransform.localPosition = col2.position;
                        col2.ball.entity.SetState("bomb", WrapMode.Once, false, true, true);
                    }
                    allCells.Add(col2);
                }
            }

        }

        if (rows[0].isOdd)
        {
            cells[0, rows[0].colsNumber] = null;
        }

        GenerateNewRow(generateFewRows);
        // The loop added rows 8 to 1 right to left, then row 0 right to left, so reversing
        // restores row-0-first, left-to-right order.
        allCells.Reverse();
        FillCellNeighbours();
    }
    
    private void GenerateNewRow(bool generateFewRows = false)
    {
        var newRow = rows[0];
        // Builds right to left from -startX. With topCoverPosition.x at 0, -startX is 252, so
        // eight columns land from 252 down to -252, the x values GenerateField used.
        float currentX = -startX;
        float currentY = startY;
        // Column that receives the bonus, used only when stepCounter is 9. The bonus kind is 0 to
        // 2 and comes from CreateBonus; every other cell gets a random colour 0 to 3.
        int bonusIndex = Random.Range(0, rows[0].colsNumber);
        logic.soundPlayer.Play("new_row", false, 0f, false);

        if (newRow.isOdd)
        {
            currentX -= rowOffset;
        }

        Vector3 cellPosition = new Vector3(currentX, currentY, logic.settings.topCoverPosition.z);
        for (int col = newRow.colsNumber - 1; col >= 0; col--)
        {
            BubbleNumberCell cell = new BubbleNumberCell(logic);
            cell.position = cellPosition;
            if (col == bonusIndex && stepCounter == 9)
            {
                int bonus = Random.Range(0, 3);
                cell.ball = logic.CreateBonus(cell.position, bonus);
                cell.hasBonus = true;
                cell.bonusIndex = bonus;
            }
            else
            {
                int colorIndex = Random.Range(0, 4);
                cell.ball = logic.ballPool.GetObject(cell.position, colorIndex, false);
            }

            cell.ball.entity.SetState("bomb", WrapMode.Once, false, true, true);
            cell.isEmpty = false;
            cell.row = rows[0];
            cell.col = col;
            currentX -= 72;
            cellPosition = new Vector3(currentX, currentY, logic.settings.topCoverPosition.z);

            if (generateFewRows)
            {
                cell.ball.SubscribeForEvent();
            }

            cells[0, col] = cell;
            allCells.Add(cell);
        }
    }

    private void RevertRows()
    {
        foreach (var row in rows)
        {
            row.Revert();
        }
    }

    private void FillCellNeighbours() 
    {
        // Links cells in a hexagonal pattern: up to two above, right, up to two below, then left.
        // Row 0 has no upper links and row 8 no lower ones. Null slots are skipped, so edge cells
        // get fewer links.
        for (int row = 0; row < 9; row++)
        {
            int colsNumber = rows[row].colsNumber;

            for (int col = 0; col < colsNumber; col++)
            {
                if (row != 0)
                {
                    AddUpNeighbours(row, col);
                }
                AddRightNeighbour(row, col);

                if (row != 8)
                {
                    AddBottomNeighbours(row, col);
                }
                AddLeftNeighbour(row, col);
            }
        }
    }

    private void AddUpNeighbours(int row, int col)
    {
        BubbleNumberCell root = cells[row, col];
        BubbleNumberCell neighbour = null;
        BubbleNumberCell neighbour2 = null;

        // A shifted odd row touches columns col and col+1 of the row above; an even row touches
        // col-1 and col. Example: even row 2, col 0 links only (1,0), while odd row 3, col 6 links
        // (2,6) and (2,7).
        if (root.row.isOdd && col + 1 < 8)
        {
            neighbour = cells[row - 1, col];
            neighbour2 = cells[row - 1, col + 1];
        }
        else
        {
            if (col > 0)
            {
                neighbour = cells[row - 1, col - 1];
            }
            neighbour2 = cells[row - 1, col];
        }

        if (neighbour != null)
        {
            root.neighbours.Add(neighbour);
        }
        if (neighbour2 != null)
        {
            root.neighbours.Add(neighbour2);
        }
    }

    private void AddRightNeighbour(int row, int col)
    {
        if (col + 1 < rows[row].colsNumber)
        {
            BubbleNumberCell root = cells[row, col];
            BubbleNumberCell neighbour = cells[row, col + 1];

            if (neighbour != null)
            {
                root.neighbours.Add(neighbour);
            }
        }
    }
    
    private void AddBottomNeighbours(int row, int col)
    {
        BubbleNumberCell root = cells[row, col];
        BubbleNumberCell neighbour = null;
        BubbleNumberCell neighbour2 = null;

        // Uses the same column offsets as AddUpNeighbours, one row down.
        if (root.row.isOdd && col + 1 < 8)
        {
            neighbour = cells[row + 1, col];
            neighbour2 = cells[row + 1, col + 1];
        }
        else
        {
            if (col > 0)
            {
                neighbour = cells[row + 1, col - 1];
            }
            neighbour2 = cells[row + 1, col];
        }
        
        if (neighbour != null)
        {
            root.neighbours.Add(neighbour);
        }
        if (neighbour2 != null)
        {
            root.neighbours.Add(neighbour2);
        }
    }

    private void AddLeftNeighbour(int row, int col)
    {
        if (col > 0)
        {
            BubbleNumberCell root = cells[row, col];
            BubbleNumberCell neighbour = cells[row, col - 1];

            if (neighbour != null)
            {
                root.neighbours.Add(neighbour);
            }
        }
    }

    private void VefiryCells()
    {
        // A negative colour marks a bonus ball. The sounds depend only on the match count.
        if (currentCell.ball.color < 0)
        {
            ApplyBonus();
        }
        else
        {
            // Example: a red shot touching one red ball marks that ball. Recursing from it reaches
            // the shot cell through the neighbour's list, so the count is 2 and the fail sound
            // plays. Touching two connected reds gives 3.
            VerifyColorMatching();
            
            if (matchedCells.Count > 2)
            {
                logic.soundPlayer.Play("ball_boom", false, 0f, false);
            }
            else
            {
                logic.soundPlayer.Play("ball_fail", false, 0f, false);
            }
        }
    }

    private void ApplyBonus()
    {
        // The bonus cell joins the cleared set itself. Colours -1, -2 and -3 select pepper, bomb
        // and candy.
        matchedCells.Add(currentCell);

        switch (currentCell.ball.color)
        {
            case -1:
                ApplyPepper();
                break;
            case -2:
                ApplyBomb();
                break;
            case -3:
                ApplyCandy();
                break;
        }
    }

    private void ApplyBomb()
    {
        logic.soundPlayer.Play("bomb_boom", false, 0f, false);

        // Clears two rings around the bomb: its neighbours and their neighbours. isMatched keeps
        // any cell from being added twice.
        foreach (var cell in currentCell.neighbours)
        {
            if (cell.ball != null && !cell.isMatched)
            {
                matchedCells.Add(cell);
                cell.isMatched = true;
                foreach (var cell2 in cell.neighbours)
                {
                    if (cell2.ball != null && !cell2.isMatched && cell2 != currentCell)
                    {
                        matchedCells.Add(cell2);
                        cell2.isMatched = true;
                    }
                }
            }
        }
        
        VerifyMatchedNeighbours();
    }

    private void ApplyPepper()
    {
        logic.soundPlayer.Play("chilly_boom", false, 0f, false);

        // Works by column index, not x, so on staggered rows the cleared column zigzags. Balls in
        // columns col±1 only animate, and cells here are not flagged isMatched.
        foreach (var cell in allCells)
        {
            if (cell.ball == null)
            {
                continue;
            }

            if (cell.col == currentCell.col && cell != currentCell)
            {
                matchedCells.Add(cell);
            }
            if (currentCell.col > 0 && cell.col == (currentCell.col - 1))
            {
                matchedNeighbours.Add(cell);
            }
            if (currentCell.col < currentCell.row.colsNumber - 1 && cell.col == (currentCell.col + 1))
            {
                matchedNeighbours.Add(cell);
            }
        }
    }

    private void ApplyCandy()
    {
        logic.soundPlayer.Play("candy_boom", false, 0f, false);

        foreach (var cell in allCells)
        {
            if (cell.ball == null)
            {
                continue;
            }

            // Example: candy landing on row 3 clears row 2 and animates row 1. On row 1 it clears
            // row 0 and animates nothing.
            if (cell.row.number == currentCell.row.number - 1)
            {
                matchedCells.Add(cell);
            }
            if (currentCell.row.number > 1 && cell.row.number == currentCell.row.number - 2)
            {
                matchedNeighbours.Add(cell);
            }
        }
    }

    private void VerifyColorMatching(BubbleNumberCell cell = null)
    {
        if (cell == null)
        {
            cell = currentCell;
        }
        
        // Depth-first flood over same-colour balls. isMatched is set before recursing so each cell
        // is visited once. Each found cell's non-matching border is collected as it goes.
        foreach (BubbleNumberCell neighbour in cell.neighbours)
        {
            if (neighbour.ball != null && neighbour.ball.color == cell.ball.color && !neighbour.isMatched)
            {
                neighbour.isMatched = true;
                matchedCells.Add(neighbour);

                VerifyColorMatching(neighbour);
                AddMatchedNeighbours(neighbour);
            }
        }
    }

    private void AddMatchedNeighbours(BubbleNumberCell neighbourCell, bool addSelf = false)
    {
        foreach (BubbleNumberCell neighbour in neighbourCell.neighbours)
        {
            // isNeighbour keeps a border ball from being collected twice. addSelf also animates
            // the shot ball, which is used on a failed shot.
            if (neighbour.ball != null && !neighbour.isNeighbour && !neighbour.isMatched && neighbour != currentCell)
            {
                neighbour.isNeighbour = true;
                matchedNeighbours.Add(neighbour);
            }
        }

        if (addSelf)
        {
            matchedNeighbours.Add(currentCell);
        }
    }

    private void RemoveMatchedBalls()
    {
        logic.scoreTexture = null;
        // Succeeds on three or more matched cells, or when a negative-colour ball sits in a cell
        // without the hasBonus flag, whatever the count.
        if (matchedCells.Count >= 3 || (!currentCell.hasBonus && currentCell.ball.color < 0))
        {
            logic.ShowSuccessMessage(matchedCells.Count);
            DestroyCells();
        }
        else
        {
            // A failed shot resets the flags of the partial cluster and animates the shot ball and
            // its neighbours. It then ends the game if the ball landed on row 8, or skips
            // SubmitFailAction when ShouldGameOver holds.
            foreach (var cell in matchedCells)
            {
                cell.isMatched = false;
            }

            matchedCells.Clear();
            AddMatchedNeighbours(currentCell, true);
            BangMatchedNeighbours();

            if (BallOnLastRow())
            {
                logic.SubmitGameOver();
                return;
            }
            
            if (ShouldGameOver())
            {
                return;
            }

            logic.SubmitFailAction();
        }
    }

    bool LastRowWillNotBeDeleted()
    {
        // Counts balls in row 7, the row the next shift would push onto row 8. It subtracts those
        // being cleared or dropped this shot and reports whether any remain.
        var lastRowCells = new List<BubbleNumberCell>();
        for (int i = allCells.Count - 1; i >= 0; i--)
        {
            if (allCells[i].ball != null && allCells[i].row.number == 7)
            {
                lastRowCells.Add(allCells[i]);
            }
        }
        
        int remainingCount = lastRowCells.Count;
        foreach (var cell in lastRowCells)
        {
            if (matchedCells.Contains(cell))
            {
                remainingCount--;
            }
            if (cellsToDrop.Contains(cell))
            {
                remainingCount--;
            }
        }

        if (remainingCount > 0)
        {
            return true;
        }

        return false;
    }

    bool BallOnLastRow()
    {
        // True when the shot cell is occupied and on the bottom row, index 8.
        return currentCell != null && !currentCell.isEmpty && currentCell.row.number == 8;
    }

    bool ShouldGameOver()
    {
        // True when the next CreateRow step will shift the grid while row 7 still holds a ball.
        if (WillGenerateNewRow() && NextRowLast())
        {
            return true;
        }
        return false;
    }

    bool NextRowLast()
    {
        for (int i = allCells.Count - 1; i >= 0; i--)
        {
            if (allCells[i].ball != null && allCells[i].row.number == 7)
            {
                return true;
            }
        }
        
        return false;
    }

    private void RemoveHangingBalls()
    {
        // For each ball, searches for a path to row 0. All isVerified flags are reset after each
        // search so the next one starts clean. Unanchored balls are collected in cellsToDrop.
        int count = allCells.Count - 1;
        logic.scoreTexture = null;
        for (int a = count; a >= 0; a--)
        {
            BubbleNumberCell cell = allCells[a];
            if (cell.ball && !VerifyConnection(cell))
            {
                cellsToDrop.Add(cell);
            }

            for (int index = count; index >= 0; index--)
            {
                allCells[index].isVerified = false;
            }
        }

        bool nextRowLast = false;
        // Reads matchedCells and cellsToDrop before they are cleared at the end.
        // SubmitSuccessAction runs only for three or more matched cells, so a bonus that clears
        // fewer does not reach it.
        if (ShouldGameOver() && LastRowWillNotBeDeleted())
        {
            nextRowLast = true;
        }
        
        if (matchedCells.Count >= 3)
        {
            logic.SubmitSuccessAction(nextRowLast);
        }

        int score = GetCurrentScore(cellsToDrop, 1);
        foreach (BubbleNumberCell cell in cellsToDrop)
        {
            cell.SetScore(score);
            cell.Drop(true);
        }
        cellsToDrop.Clear();
        matchedCells.Clear();
    }

    private bool VerifyConnection(BubbleNumberCell cell)
    {
        // A ball in row 0 is anchored. Visited cells are marked so cycles end, and an empty or
        // already-visited cell returns false.
        if (!cell.isVerified)
        {
            if (cell.ball == null)
            {
                return false;
            }
            
            if (cell.row.number == 0)
            {
                return true;
            }
            else
            {
                cell.isVerified = true;
                foreach (BubbleNumberCell neighbour in cell.neighbours)
                {
                    if (VerifyConnection(neighbour))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void DestroyCells()
    {
        // Every cleared cell receives the same total. Example: 5 matched cells give each
        // SetScore(50).
        int score = GetCurrentScore(matchedCells, 1);
        foreach (BubbleNumberCell cell in matchedCells)
        {
            cell.SetScore(score);
            cell.Clear(currentCell);
        }
        BangMatchedNeighbours();
    }

    private void BangMatchedNeighbours()
    {
        foreach (BubbleNumberCell cell in matchedNeighbours)
        {
            cell.isNeighbour = false;
            cell.SetState("bomb");
        }
        matchedNeighbours.Clear();
    }

    private int GetCurrentScore(List<BubbleNumberCell> cellsList, int multiplier = 1)
    {
        // Score is 10 × count × multiplier. Example: 4 dropped cells give 40, and each of those
        // cells is given 40.
        int cellsNum = cellsList.Count;
        int score = 10;
        score *= cellsNum;
        return score * multiplier;
    }

    private bool IsEmptyField()
    {
        // Returns true when every listed cell is empty, including when allCells has no entries.
        foreach (BubbleNumberCell cell in allCells)
        {
            if (!cell.isEmpty)
            {
                return false;
            }
        }
        return true;
    }

    public void VerifyTargetCell(int row, int col)
    {
        // row and col must address an existing cell. The order matters: matching fills
        // matchedCells, RemoveMatchedBalls clears or resets them, then the hanging pass reads what
        // remains.
        currentCell = cells[row, col];
        currentCell.isEmpty = false;

        VefiryCells();
        RemoveMatchedBalls();
        RemoveHangingBalls();
    }

    private void FillMatchedCells(List<int[]> targetCells)
    {
        int targetCount = targetCells.Count;
        for (int i = 0; i < targetCount; i++)
        {
            // Each entry is a [row, col] pair.
            BubbleNumberCell cell = cells[targetCells[i][0], targetCells[i][1]];
            cell.isMatched = true;
            matchedCells.Add(cell);
        }   
        VerifyMatchedNeighbours();
    }

    private void VerifyMatchedNeighbours()
    {
        // Collects the non-matching border of every cell already in matchedCells.
        foreach (BubbleNumberCell cell in matchedCells)
        {
            AddMatchedNeighbours(cell);
        }
    }
}
