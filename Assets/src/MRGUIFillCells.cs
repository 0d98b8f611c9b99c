/*
 * Brings the on-screen gems in line with the logic board. On its first update it pairs each logic
 * cell that has a gem with the GUI cell at the same index, and for each mismatch by id it sends a
 * gem toward that cell: the shown gem with that id, or a pooled gem spawned above the column.
 * Later updates step every gem flagged to move. Once none is still moving, the action marks itself
 * done and queues MRLogicFillCells.
 */
using System.Collections.Generic;
using UnityEngine;
public class MRGUIFillCells : Match3IAction
{
    MRGameManager gameManager;
    MRLogic logic;
    MRGui gui;
    List<MRGUIGem> gemsGui;
    bool isDone;
    bool started;
    public MRGUIFillCells()
    {
    }
    void SetGemById(MRLogicCell logicCell, MRGUICell guiCell)
    {
        // The gem is first looked up by logic id among the shown gems; only if none has it is a
        // pooled gem taken, and GetGem gives null when the pool is empty.
        gui = MRGameManager.Instance.gui;
        var field = gui.gameField;
        var gemLogic = logicCell.GetGem();
        var logicGemId = gemLogic.GetId();
        var guiGem = field.FindGem(logicGemId);
        var settings = gui.settings;
        if (guiGem == null)
        {
            guiGem = field.GetGem(settings.gemName);
            guiGem.SetId(logicCell.GetGem().GetId());
            guiGem.gemLogic = gemLogic;
            guiGem.go.SetActive(true);
            // Cells are generated top row first, so index col is the top cell of that column; the
            // new gem starts one cell height above it, e.g. a gem for column 2 appears above
            // cells[2].
            var ind = logicCell.GetCol();
            var cell = field.GetCells()[ind];
            var pos = cell.position + new Vector3(settings.gemOffset.x, settings.gemOffset.y + field.cellHeight, 0);
            guiGem.SetState(guiGem.states[0], WrapMode.Loop, true, true);
            var textFile = gui.gameField.GetTextureByNumber(gemLogic.Value);
            guiGem.SetTextureFile(textFile);
            guiGem.SetPosition(pos);
            field.GetGems().Add(guiGem);
        }
        // The move always starts from the gem's current position, so a gem that is already moving
        // is retargeted from where it stands.
        guiGem.StartMovePosition = guiGem.GetPosition();
        var newPos = guiCell.GetPosition() + new Vector3(settings.gemOffset.x, settings.gemOffset.y, 0);
        newPos.z = 0;
        guiGem.FinishMovePosition = newPos;
        guiGem.NeedsMove = true;
        guiCell.SetGem(guiGem);
    }
    public void OnStart()
    {
        gameManager = MRGameManager.Instance;
        logic = gameManager.logic;
        gui = gameManager.gui;
        gemsGui = gui.gameField.GetGems();
        var logicCells = logic.gameField.GetCells();
        var guiCells = gui.gameField.GetCells();
        for (int i = 0; i < logicCells.Count; i++)
        {
            var logicCell = logicCells[i];
            if (logicCell.GetGem() == null) continue;
            var guiCell = guiCells[i];
            var guiGem = guiCell.GetGem();
            // A GUI cell is left alone only when it already shows a gem whose logic id equals the
            // logic cell's gem id.
            if (guiGem == null || guiGem.gemLogic == null || logicCell.GetGem().GetId() != guiGem.gemLogic.GetId())
            {
                SetGemById(logicCell, guiCell);
            }
        }
    }
    public void Update()
    {
        // Setup is deferred to the first Update, so the board is read when the action actually
        // runs rather than when it is queued.
        if (!started)
        {
            OnStart();
            started = true;
        }
        var anyMoved = false;
        for (int i = 0; i < gemsGui.Count; i++)
        {
            var g = gemsGui[i];
            if (g.NeedsMove)
            {
                g.Move();
                // Move clears NeedsMove on the step that reaches the target, so only gems still
                // short of it keep the action running.
                if (g.NeedsMove)
                {
                    anyMoved = true;
                }
            }
        }
        if (!anyMoved)
        {
            OnFinish();
        }
    }
    public bool IsDone()
    {
        return isDone;
    }
    public void OnFinish()
    {
        isDone = true;
        gameManager.EnqueueAction(new MRLogicFillCells());
    }
}
