/*
 * Builds and owns the GUI side of the board. From settings it lays out a grid of cells in the same
 * order as the logic cells, then creates one gem per cell under a shared "gems" object that
 * carries the field scale. It keeps the list of shown gems, a pool of hidden gems for reuse, and a
 * cache of number textures keyed by gem value. Other actions read cells and gems through it, look
 * gems up by id and hand gems back to the pool. Cells must be generated before gems, because each
 * gem is positioned on and assigned to the cell at its index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class MRGUIGameField
{
    MRSettings settings;
    MRGameManager gameManager;
    MRLogic logic;
    MRGui gui;
    /// <summary>
    /// Maps a gem value to its texture; GetTextureByNumber fills it on demand.
    /// </summary>
    public Dictionary<int, TextureFile> texturesHolder;
    int cols;
    int rows;
    /// <summary>
    /// Runs on from GenerateGems into GenerateSingleGem, so it counts every gem this field has
    /// created.
    /// </summary>
    int gemCounter;
    int cellCounter;
    List<MRGUICell> cells;
    List<MRGUIGem> gems;
    public float cellWidth;
    public float cellHeight;
    Vector3 gameFieldStart;
    public float scale;
    GameObject gemsObject;
    List<MRGUIGem> pooledGems = new List<MRGUIGem>();
    public MRGUIGameField(MRGameManager gameManager)
    {
        this.gameManager = gameManager;
        settings = gameManager.settings;
        logic = gameManager.logic;
        gui = gameManager.gui;
        scale = settings.gameFieldScale;
        texturesHolder = new Dictionary<int, TextureFile>();
        cols = settings.scenarioSettings.cols;
        rows = settings.scenarioSettings.rows;
        InitStartValues();
        Generate();
    }
    public TextureFile GetTextureByNumber(int num)
    {
        TextureFile file = null;
        // Only successful loads are cached; when the state's animation id is null the method
        // returns null, and the next call for that number repeats the lookup.
        if (texturesHolder.ContainsKey(num))
        {
            file = texturesHolder[num];
        }
        else
        {
            var name = settings.numberTexturePrefix + num;
            var entitySettings = gameManager.levelFactory.GetObjectSettings(name);
            var animationId = entitySettings.states[0].animation.id;
            if (animationId != null)
            {
                file = Holder.ResourceLoader.GetTexture2D(animationId);
                texturesHolder.Add(num, file);
            }
        }
        return file;
    }
    public void Generate()
    {
        GenerateCells();
        GenerateGems();
    }
    /// <summary>
    /// A pooled gem is hidden, detached from its logic gem and dropped from the shown list, so
    /// FindGem no longer finds it.
    /// </summary>
    public void PoolGem(MRGUIGem gem)
    {
        pooledGems.Add(gem);
        gem.go.SetActive(false);
        gem.gemLogic = null;
        gems.Remove(gem);
    }
    public MRGUIGem GetGem(string id, int index = 0)
    {
        var settings = gui.levelFactory.GetObjectSettings(id, index);
        // Always reuses the oldest pooled gem and reconfigures its entity from the level factory
        // settings for id and index; it never creates a gem, so the result is null when the pool
        // is empty.
        if (pooledGems.Count > 0)
        {
            var gem = pooledGems[0];
            pooledGems.RemoveAt(0);
            gem.customEntity.SetNewObjectWithStates(settings);
            gem.go.name = id;
            return gem;
        }
        return null;
    }
    void InitStartValues()
    {
        cellWidth = settings.cellWidth;
        cellHeight = settings.cellHeight;
        // These are the full grid width and height without cell offsets; the start corner lies
        // half of each to the left and below the field offset, e.g. 6 columns of width 1 with
        // offset x 0 give start x -3.
        var halfWidth = cols * cellWidth;
        var halfHeight = rows * cellHeight;
        var gameFieldOffset = settings.gameFieldOffset;
        gameFieldStart = new Vector3 { x = -halfWidth / 2 + gameFieldOffset.x, y = -halfHeight / 2 + gameFieldOffset.y, z = gameFieldOffset.z };
    }
    void GenerateCells()
    {
        cells = new List<MRGUICell>();
        var logicalCells = logic.gameField.GetCells();
        // The first row's centre is at the top, e.g. start y -2, cell height 1, offset y 0.1 and 4
        // rows give -2 + 0.5 + 1.1 * 3 = 1.8; each later row steps down by height plus offset.
        var yPos = gameFieldStart.y + (cellHeight / 2) + (cellHeight + settings.cellOffset.y) * (rows - 1);
        for (int i = 0; i < rows; i++)
        {
            var xPos = gameFieldStart.x + cellWidth / 2;
            for (int j = 0; j < cols; j++)
            {
                var cell = new MRGUICell();
                // The cell copies the id of the logic cell at the same running index, which keeps
                // GUI and logic cell lists in the same order.
                cell.SetId(logicalCells[cellCounter].GetId());
                cell.SetPosition(new Vector3 { x = xPos, y = yPos, z = gameFieldStart.z });
                cells.Add(cell);
                xPos += cellWidth + settings.cellOffset.x;
                cellCounter++;
            }
            yPos -= cellHeight + settings.cellOffset.y;
        }
    }
    void GenerateGems()
    {
        var logicalGems = logic.gameField.GetGems();
        gemsObject = new GameObject();
        gemsObject.name = "gems";
        gemsObject.transform.parent = gameManager.transform;
        var gemOffset = settings.gemOffset;
        var parentTransform = gemsObject.transform;
        gems = new List<MRGUIGem>();
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                // Logic gems are matched to cells by that same running index, one logic gem per
                // cell in cell order.
                var logicGem = logicalGems[gemCounter];
                var gem = new MRGUIGem();
                gem.states = settings.defaultStates;
                var gemComponent = gui.GenerateObject(settings.gemName);
                gem.gemLogic = logicGem;
                gem.SetCustomEntity(gemComponent);
                gem.SetState(gem.states[0], WrapMode.Loop, true);
                var textFile = GetTextureByNumber(logicGem.Value);
                gem.SetTextureFile(textFile);
                gem.SetId(logicalGems[gemCounter].GetId());
                var pos = cells[gemCounter].position;
                pos.x += gemOffset.x;
                pos.y += gemOffset.y;
                // Gems sit at depth 0 inside the container; depth comes from the container's z in
                // the last steps.
                pos.z = 0;
                gem.SetPosition(pos);
                gem.go.transform.parent = parentTransform;
                gems.Add(gem);
                cells[gemCounter].SetGem(gem);
                gemCounter++;
            }
        }
        // The container holds the z offset and the field scale, so all gem positions are local to
        // it and scaled with it.
        gemsObject.transform.localPosition = new Vector3(0, 0, settings.gemOffset.z);
        gemsObject.transform.localScale = new Vector3(scale, scale, scale);
    }
    public MRGUIGem GenerateSingleGem()
    {
        var logicalGems = logic.gameField.GetGems();
        // Creates a new logic gem and a fresh GUI gem for it, parents it to the gems container and
        // adds it to the shown list; it is neither positioned nor assigned to a cell here.
        var logicGem = logic.gameField.GenerateGem();
        var gem = new MRGUIGem();
        gem.states = settings.defaultStates;
        var gemComponent = gui.GenerateObject(settings.gemName);
        var config = gui.levelFactory.GetObjectSettings(settings.gemName);
        gemComponent.SetNewObjectWithStates(config);
        gem.gemLogic = logicGem;
        gem.SetCustomEntity(gemComponent);
        gem.SetState(gem.states[0], WrapMode.Loop, true);
        var textFile = GetTextureByNumber(logicGem.Value);
        gem.SetTextureFile(textFile);
        gem.SetId(logicalGems[gemCounter].GetId());
        gem.go.transform.parent = gemsObject.transform;
        gems.Add(gem);
        gemCounter++;
        return gem;
    }
    public List<MRGUICell> GetCells()
    {
        return cells;
    }
    public List<MRGUIGem> GetGems()
    {
        return gems;
    }
    public MRGUIGem FindGem(int id)
    {
        // Linear search over shown gems only, returning the first with that id or null.
        return gems.FirstOrDefault(gem => gem.GetId() == id);
    }
    public void OnDestroy()
    {
        GameObject.Destroy(gemsObject);
    }
    public void OnDrawGizmos()
    {
        // Editor gizmo: each stored input entry's id is used as a cell index, and a yellow wire
        // sphere of the gem collision radius is drawn at that cell.
        if (MRProcessInput.storedInput != null && MRProcessInput.storedInput.Count > 0)
        {
            for (int i = 0; i < MRProcessInput.storedInput.Count; i++)
            {
                var p = MRProcessInput.storedInput[i].GetId();
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(cells[p].position, settings.gemCollisionRadius);
            }
        }
    }
}
