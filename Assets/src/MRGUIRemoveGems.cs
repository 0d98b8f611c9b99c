/*
 * Plays the removal animation on a matched chain of gems, then clears those gems from the GUI
 * field. The first Update builds an MRGUIGemsChangeState for the chain and clears the connector
 * lines. Later Updates drive that animation until it reports done. OnFinish then pools the gems,
 * resets the shared MRProcessInput selection and enqueues MRLogicFillCells. Logic cell ids index
 * the GUI cell list directly.
 */
using System.Collections.Generic;

public class MRGUIRemoveGems : Match3IAction
{
    private MRGameManager gameManager;
    private MRGui gui;
    /// <summary>
    /// Chain to remove. It stays null when the constructor rejects a null or empty list.
    /// </summary>
    private List<MRLogicCell> inputCells;
    private MRGUIGemsChangeState changeStateAction;
    private bool isDone;
    /// <summary>
    /// Defers OnStart to the first Update, so setup happens when the action runs rather than in the
    /// constructor.
    /// </summary>
    private bool started;

    public MRGUIRemoveGems(List<MRLogicCell> inputCells)
    {
        gameManager = MRGameManager.Instance;
        gui = gameManager.gui;

        // Null or empty input is only logged, leaving inputCells unset.
        if (inputCells == null)
        {
            Debug.LogStatistics("inputCells == null in MRGUIRemoveGems(List<MRLogicCell> inputCells)");
            return;
        }

        if (inputCells.Count < 1)
        {
            Debug.LogStatistics("inputCells.Count < 1 in MRGUIRemoveGems(List<MRLogicCell> inputCells)");
            return;
        }

        this.inputCells = inputCells;
    }

    public void OnStart()
    {
        CreateChangeStateAction();
        gui.CleanUpConnections();
    }

    /// <summary>
    /// Pairs each chain gem with the one-shot state at states[5] and no looped state. Missing cells
    /// or gems are logged and skipped, so the animation covers only the gems that exist.
    /// </summary>
    private void CreateChangeStateAction()
    {
        if (gui == null)
        {
            Debug.LogStatistics("gui == null in CreateChangeStateAction()");
            return;
        }

        if (gui.gameField == null)
        {
            Debug.LogStatistics("gui.gameField == null in CreateChangeStateAction()");
            return;
        }

        List<MRGUICell> guiCells = gui.gameField.GetCells();

        if (guiCells == null)
        {
            Debug.LogStatistics("guiCells == null in CreateChangeStateAction()");
            return;
        }

        List<MRGUIGemsChangeState.GUIGemNewState> toGlisterStateList = new List<MRGUIGemsChangeState.GUIGemNewState>();

        for (int i = 0; i < inputCells.Count; i++)
        {
            int id = inputCells[i].GetId();
            // A logic cell id is used as the index into the GUI cell list.
            var cell = guiCells[id];
            if (cell == null)
            {
                Debug.LogStatistics("cell == null in CreateChangeStateAction() cell id = " + id);
                continue;
            }

            var gem = cell.GetGem();
            if (gem == null)
            {
                Debug.LogStatistics("gem == null in CreateChangeStateAction() cell id = " + id);
                continue;
            }

            var newItem = new MRGUIGemsChangeState.GUIGemNewState();
            newItem.Gem = gem;
            newItem.Delay = -1.0f;
            newItem.OnceState = gem.states[5];
            newItem.LoopedState = string.Empty;

            toGlisterStateList.Add(newItem);
        }

        changeStateAction = new MRGUIGemsChangeState(toGlisterStateList);
    }

    public void Update()
    {
        // The first call only sets up, so the animation's own first Update happens on the next
        // call.
        if (!started)
        {
            OnStart();
            started = true;
            return;
        }

        changeStateAction.Update();
        if (changeStateAction.IsDone())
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
        if (gui == null)
        {
            Debug.LogStatistics("gui = null");
            return;
        }

        if (gui.gameField == null)
        {
            Debug.LogStatistics("gui.gameField == null");
            return;
        }

        if (gui.gameField.GetCells() == null)
        {
            Debug.LogStatistics("gui.gameField.GetCells()");
            return;
        }

        var gameField = gui.gameField;
        List<MRGUICell> guiCells = gameField.GetCells();

        for (int i = 0; i < inputCells.Count; i++)
        {
            int id = inputCells[i].GetId();
            var cell = guiCells[id];
            if (cell == null)
            {
                Debug.LogStatistics("cell == null" + inputCells[i].GetCol() + inputCells[i].GetRow());
                continue;
            }

            var gem = cell.GetGem();
            if (gem == null)
            {
                Debug.LogStatistics("gem == null cell = " + inputCells[i].GetCol() + inputCells[i].GetRow());
                continue;
            }

            // Only gems whose BlockCounter is zero or less are pooled and detached; others stay in
            // their cells after the animation.
            if (gem.gemLogic.BlockCounter <= 0)
            {
                gameField.PoolGem(gem);
                cell.SetGem(null);
            }
        }

        if (MRProcessInput.storedInput == null)
        {
            Debug.LogStatistics("MRProcessInput.storedInput == null");
        }

        // A fresh list replaces the shared selection instead of clearing the old one, so the list
        // handed to MRLogicRemoveGems is left intact.
        MRProcessInput.storedInput = new List<MRLogicCell>();

        // The board refill is queued only after the removed gems are back in the pool.
        gameManager.EnqueueAction(new MRLogicFillCells());
        isDone = true;
    }
}
