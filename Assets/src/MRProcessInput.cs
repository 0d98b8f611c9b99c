/*
 * Turns one batch of touched cell ids into gem selection for a sum puzzle. A cell joins the chain
 * only if it is new, adjacent to the last cell, and keeps the total at or below
 * gameManager.taskNumber. The chain lives in the static storedInput and lastCellTouched, so it
 * carries across separate MRProcessInput instances. An empty batch means release, which either
 * submits the chain or clears it. Each Update call finishes the action, queuing light-up,
 * light-down or shake effects and drawing connectors from MRGui's pools.
 */
using System.Collections.Generic;
using System.Linq;

public class MRProcessInput : Match3IAction
{
    private MRGameManager gameManager;
    private MRLogic logic;
    private MRGui gui;
    /// <summary>
    /// Current selection chain in order, shared by all instances. MRGUIRemoveGems replaces it with
    /// a new list after a removal.
    /// </summary>
    public static List<MRLogicCell> storedInput;
    private List<MRLogicCell> proccessed;

    /// <summary>
    /// Cell ids from this batch, in order; an empty list means the touch was released.
    /// </summary>
    private List<int> input;
    /// <summary>
    /// GUI gems selected during this call only, used for the light-up effect.
    /// </summary>
    private List<MRGUIGem> gems;
    private bool isDone;

    /// <summary>
    /// These are the same list objects as in MRGui, so connector changes here are seen by
    /// CleanUpConnections.
    /// </summary>
    private List<Match3GUIConnector> storedConnectors;
    private List<Match3GUIConnector> freeConnectors;

    public MRProcessInput(List<int> input)
    {
        gameManager = MRGameManager.Instance;
        logic = gameManager.logic;
        gui = gameManager.gui;
        this.input = input;
        this.proccessed = new List<MRLogicCell>();
        this.gems = new List<MRGUIGem>();

        if (storedInput == null)
        {
            storedInput = new List<MRLogicCell>();
        }

        this.storedConnectors = gui.storedConnectors;
        this.freeConnectors = gui.freeConnectors;
    }

    /// <summary>
    /// Last id handled, used to drop a repeated first id; -1000 means none since the last release.
    /// </summary>
    public static int lastCellTouched = -1000;

    public void OnStart()
    {
    }

    /// <summary>
    /// Reuses the oldest pooled connector and reactivates it, or spawns a new one; the caller adds
    /// it to storedConnectors.
    /// </summary>
    public Match3GUIConnector GetFreeConnector()
    {
        Match3GUIConnector c;
        if (this.freeConnectors.Count > 0)
        {
            c = this.freeConnectors[0];
            this.freeConnectors.RemoveAt(0);
            c.SetActive(true);
            return c;
        }
        CustomEntityComponent connectorEntity = gui.GenerateObject(gui.settings.connectorName);
        c = new Match3GUIConnector(connectorEntity, gui.settings.connectorDefaultState);
        return c;
    }

    public void ReleaseConnector(Match3GUIConnector connector)
    {
        connector.SetActive(false);
        this.storedConnectors.Remove(connector);
        this.freeConnectors.Add(connector);
    }

    /// <summary>
    /// Draws a connector between the two most recent chain cells; with fewer than two there is
    /// nothing to join.
    /// </summary>
    private void SetNewConnection()
    {
        if (storedInput.Count > 1)
        {
            Match3GUIConnector connector = GetFreeConnector();
            this.storedConnectors.Add(connector);
            var cells = this.gui.gameField.GetCells();
            var from = storedInput[storedInput.Count - 1];
            var to = storedInput[storedInput.Count - 2];
            var guiCell1 = cells[from.GetId()];
            var guiCell2 = cells[to.GetId()];
            connector.PlaceInTheMiddle(guiCell1.GetPosition(), guiCell2.GetPosition());
        }
    }

    /// <summary>
    /// Releases the newest connector, which is the one joining the cell being unselected.
    /// </summary>
    private void RemoveConnection()
    {
        if (this.storedConnectors.Count > 0)
        {
            Match3GUIConnector item = this.storedConnectors[this.storedConnectors.Count - 1];
            this.ReleaseConnector(item);
        }
    }

    /// <summary>
    /// Handles backtracking: touching the second-to-last chain cell removes the last one, along
    /// with its glow and its connector. E.g. with chain A-B-C, touching B leaves A-B, while
    /// touching A does nothing.
    /// </summary>
    private void CheckForUnselect(MRLogicCell cell)
    {
        int index = -1;
        if (storedInput.Count >= 2 && cell.GetId() == storedInput[storedInput.Count - 2].GetId())
        {
            index = storedInput.Count - 1;
        }
        if (index > -1)
        {
            var idItem = storedInput[index].GetId();
            var gem = gui.gameField.GetCells()[idItem].GetGem();
            var toLightDown = new List<MRGUIGem>() { gem };
            AddLightDownAction(toLightDown);

            storedInput.RemoveAt(index);
            RemoveConnection();

            if (gems.Contains(gem))
            {
                Debug.LogStatistics("contains");
                gems.Remove(gem);
            }
        }
    }

    /// <summary>
    /// On release, a chain of at least two cells summing exactly to taskNumber is submitted: input
    /// is disabled, the move counted and MRLogicRemoveGems queued. E.g. with target 10, 3+4+3
    /// succeeds, while 3+4 or a single 10 clears the selection.
    /// </summary>
    private void FinalizeInput()
    {
        lastCellTouched = -1000;
        int sumSelected = GetSelectedSum();
        if ((storedInput.Count > 1) && (sumSelected == this.gameManager.taskNumber))
        {
            gameManager.DisableInput();

            if (gameManager.IsTutorialOn)
            {
                gameManager.tutorialAnim.OnFinish();
            }
            gameManager.soundPlayer.Play(MRSettings.Sounds.NumberExplodes.ToString(), false, 0f, false);
            gameManager.session.MoveWasMade();
            AddRemoveGemsAction();
        }
        else
        {
            UnSelectAll();
        }
    }

    /// <summary>
    /// Hides all connectors, dims every gem in the chain and starts a fresh empty chain.
    /// </summary>
    public void UnSelectAll()
    {
        gui.CleanUpConnections();

        if (storedInput == null || storedInput.Count < 1)
        {
            return;
        }

        List<MRGUIGem> toLightDown = new List<MRGUIGem>();

        for (int i = 0; i < storedInput.Count; i++)
        {
            int id = storedInput[i].GetId();
            var gem = gui.gameField.GetCells()[id].GetGem();
            toLightDown.Add(gem);
        }

        storedInput = new List<MRLogicCell>();
        AddLightDownAction(toLightDown);
    }

    /// <summary>
    /// Sums the logic gem values of the chain; 0 when it is empty.
    /// </summary>
    private int GetSelectedSum()
    {
        return storedInput.Sum(cell => cell.GetGem().Value);
    }

    public void Update()
    {
        // With input disabled, the batch is dropped and the selection left as it is.
        if (!gameManager.inputEnabled)
        {
            OnFinish();
            return;
        }
        if (input.Count < 1)
        {
            this.FinalizeInput();
            OnFinish();
            return;
        }

        List<MRLogicCell> cells = logic.gameField.GetCells();
        List<MRGUICell> guiCells = gui.gameField.GetCells();

        // While a chain exists, a first id repeating the last touched cell is discarded; a batch
        // holding only that id ends here.
        if (storedInput.Count > 0 && input.Count > 0)
        {
            if (lastCellTouched == input[0])
            {
                input.RemoveAt(0);
                if (input.Count < 1)
                {
                    OnFinish();
                    return;
                }
            }
            else
            {
                lastCellTouched = input[0];
            }
        }

        // Each id extends the chain while it is new and adjacent to the last cell; the first id of
        // an empty chain is accepted anywhere. The loop stops at the first id that fails.
        for (int i = 0; i < input.Count; i++)
        {
            int id = input[i];
            MRLogicCell cell = cells[id];
            MRLogicGem gem = cell.GetGem();
            proccessed.Add(cell);

            bool contains = storedInput.Count > 0 && storedInput.Contains(cell);
            bool isNeighbour = storedInput.Count <= 0 ||
                cell.IsNeighbour(storedInput[storedInput.Count - 1]);

            if (!contains && isNeighbour)
            {
                // Going over the target rejects the cell. E.g. with target 10, chain 3+4 and next
                // value 5, the total is 12, so the gem shakes, is not added, and the rest of the
                // batch is dropped.
                if (this.GetSelectedSum() + gem.Value > gameManager.taskNumber)
                {
                    gameManager.soundPlayer.StopPlaying
                        (MRSettings.Sounds.GemChoiceWrong.ToString());
                    gameManager.soundPlayer.Play(MRSettings.Sounds.GemChoiceWrong.ToString(), false, 0f, false);
                    this.AddShakeWrongLineAction(i);
                    AddLightUpAction();
                    OnFinish();
                    return;
                }
                gameManager.soundPlayer.Play
                    (MRSettings.Sounds.NumberSelect.ToString(), false, 0f, false);
                gems.Add(guiCells[id].GetGem());

                storedInput.Add(cell);

                SetNewConnection();
            }
            else
            {
                // A cell already in the chain may undo the last step; any other failure just ends
                // the batch.
                if (contains)
                {
                    CheckForUnselect(cell);
                }

                break;
            }
        }

        // If no id has been recorded since the last release, the first id is remembered so a
        // repeat of it is skipped next time.
        if (lastCellTouched == -1000)
        {
            lastCellTouched = input[0];
        }

        AddLightUpAction();

        OnFinish();
    }

    private void AddChangeStateAction(List<MRGUIGemsChangeState.GUIGemNewState> list)
    {
        // Merges into a running change-state effect if one exists, otherwise queues a new one.
        if (MRGUIGemsChangeState.Instance != null)
        {
            MRGUIGemsChangeState.Instance.AddGems(list);
        }
        else
        {
            gameManager.EnqueueEffect(new MRGUIGemsChangeState(list));
        }
    }

    private void AddLightUpAction()
    {
        // Only gems added in this call are lit, since gems starts empty for each instance.
        if (gems == null || gems.Count == 0)
        {
            return;
        }
        var newList = MRGUIGemsChangeState.GenerateStateList(gems, 1, 2);//light recipe

        AddChangeStateAction(newList);
    }

    private void AddRemoveGemsAction()
    {
        if (storedInput == null)
        {
            Debug.LogStatistics("storedInput is null in AddRemoveGemsAction()");
            return;
        }

        if (storedInput.Count < 1)
        {
            Debug.LogStatistics("storedInput is empty in AddRemoveGemsAction()");
            return;
        }
        // Passes the static list itself; it is replaced, not cleared, afterwards.
        gameManager.EnqueueAction(new MRLogicRemoveGems(storedInput));
    }

    /// <summary>
    /// ind indexes input, not the cell list; the rejected cell's gem gets the shake state.
    /// </summary>
    private void AddShakeWrongLineAction(int ind)
    {
        MRGUIGem gem = gui.gameField.GetCells()[input[ind]].GetGem();
        if (gem == null)
        {
            Debug.LogStatistics("gem == null in AddShakeWrongLineAction(int ind)");
            return;
        }
        List<MRGUIGem> toLightDown = new List<MRGUIGem>() { gem };
        var list = MRGUIGemsChangeState.GenerateStateList(toLightDown, 6, 0);
        AddChangeStateAction(list);
    }

    private void AddLightDownAction(List<MRGUIGem> toLightDown)
    {
        if (toLightDown == null)
        {
            Debug.LogStatistics("toLightDown == null in AddLightDownAction(List<MRGUIGem> toLightDown)");
            return;
        }
        if (toLightDown.Count < 1)
        {
            Debug.LogStatistics("toLightDown.Count < 1 in AddLightDownAction(List<MRGUIGem> toLightDown)");
            return;
        }
        var list = MRGUIGemsChangeState.GenerateStateList(toLightDown, 3, 0);//lightOff recipe
        AddChangeStateAction(list);
    }

    public bool IsDone()
    {
        return isDone;
    }

    /// <summary>
    /// Every path through Update ends the action after a single call.
    /// </summary>
    public void OnFinish()
    {
        isDone = true;
    }
}
