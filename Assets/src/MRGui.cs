/*
 * Builds and owns the race screen: background pieces, parallax world, gem field, task balloon with
 * its text, and the player's car. It keeps the connector pools that MRProcessInput draws from and
 * returns to. It also caches motor clips and per-number task sounds, and offers helpers other
 * classes use to spawn entities and attach styled text. The constructor registers itself on the
 * game manager, creates the parts in a fixed order, and ends by queuing the car's start state.
 */
using Braredex.Localization;
using System.Collections.Generic;
using UnityEngine;

public class MRGui
{
    public MRGameManager gameManager;
    public LevelFactory levelFactory;
    public MRSettings settings;

    public MRGUIGameField gameField;
    public MRGUIParallaxWorld parallaxWorld;
    public MRGUICharacter weldano;

    public Font defaultTextFont;

    /// <summary>
    /// Connectors currently drawn between selected gems. CleanUpConnections and
    /// MRProcessInput.ReleaseConnector move them to freeConnectors.
    /// </summary>
    public List<Match3GUIConnector> storedConnectors;
    /// <summary>
    /// Hidden connectors kept for reuse instead of spawning new entities.
    /// </summary>
    public List<Match3GUIConnector> freeConnectors;

    public AudioClip cashedMotorLoopSound;
    public AudioClip cashedMotorSpeedyLoopSound;

    /// <summary>
    /// Maps a task number to its loaded clip; PlayTaskSound fills it lazily.
    /// </summary>
    private Dictionary<int, AudioClip> taskSounds;

    private StandAloneSoundPlayerComponent soundPlayer;
    /// <summary>
    /// Lower-cased current language, read on first use and kept afterward.
    /// </summary>
    private string lang = string.Empty;

    /// <summary>
    /// 1-based car number appended to settings.carPrefix, set from gameManager.CarIndex + 1.
    /// </summary>
    public int currentCarIndex = 1;

    private Template currentTemplate;
    private TextMesh textField;
    private GameObject textBaloon;
    [SLua.DoNotToLua]
    public List<GameObject> background = new List<GameObject>();
    public List<TextMesh> debugTexts = new List<TextMesh>();

    public MRGui(MRGameManager gameManager)
    {
        this.gameManager = gameManager;
        this.soundPlayer = gameManager.soundPlayer;
        this.levelFactory = gameManager.levelFactory;
        this.currentCarIndex = gameManager.CarIndex + 1;
        this.defaultTextFont = Resources.Load<Font>("Fonts/DRAguSans-Bold");
        this.settings = this.gameManager.settings;
        // Registered before any part is built, so gameManager.gui already refers to this instance
        // while they are constructed.
        this.gameManager.gui = this;

        this.taskSounds = new CustomDictionary<int, AudioClip>();

        if (this.storedConnectors == null)
        {
            this.storedConnectors = new List<Match3GUIConnector>();
        }

        if (this.freeConnectors == null)
        {
            this.freeConnectors = new List<Match3GUIConnector>();
        }

        if (this.cashedMotorLoopSound == null)
        {
            this.cashedMotorLoopSound = Resources.Load<AudioClip>("_resources/[MathRace]CarMotorSoundLoop");
        }

        if (this.cashedMotorSpeedyLoopSound == null)
        {
            this.cashedMotorSpeedyLoopSound = Resources.Load<AudioClip>("_resources/[MathRace]CarMotorSpeedyLoop");
        }

        // The background is created before the parallax world and the field, and
        // SetWeldanoStartState needs the car that CreateWeldano makes.
        CreateBackground();
        this.parallaxWorld = new MRGUIParallaxWorld(this);
        CreateGameField();
        CreateTaskField();
        CreateWeldano();
        SetWeldanoStartState();
    }

    public void OnGameFinish()
    {
        textField.gameObject.SetActive(false);
        textBaloon.SetActive(false);
    }

    /// <summary>
    /// Plays the voice clip for a task number, loading it on first use from
    /// _resources/sounds/counter/&lt;lang&gt;/number_&lt;lang&gt;_&lt;number&gt;; e.g. lang en and
    /// number 12 give .../en/number_en_12. A missing clip is skipped without sound and not cached,
    /// so it is looked up again next time.
    /// </summary>
    private void PlayTaskSound(int number)
    {
        if (taskSounds.ContainsKey(number))
        {
            soundPlayer.Play(taskSounds[number], false, 0f, false);
            return;
        }
        if (string.IsNullOrEmpty(lang))
        {
            lang = Localization.CurrentLanguage.ToString().ToLower();
        }
        string path = string.Format("_resources/sounds/counter/{0}/number_{0}_{1}", lang, number);
        AudioClip sound = Resources.Load<AudioClip>(path);
        if (sound != null)
        {
            taskSounds.Add(number, sound);
            soundPlayer.Play(sound, false, 0f, false);
        }
    }

    public void InputEnabled() { }

    public void InputDisabled() { }

    public void CleanUpConnections()
    {
        List<Match3GUIConnector> list = storedConnectors;

        // Walks backward so RemoveAt never shifts an item still to be visited; list is the same
        // object as storedConnectors.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            Match3GUIConnector item = list[i];
            item.SetActive(false);
            storedConnectors.RemoveAt(i);
            freeConnectors.Add(item);
        }
    }

    public CustomEntityComponent GenerateObject(string name, int index = 0)
    {
        CustomEntityComponent o = levelFactory.GetObject(name, index);
        return o;
    }

    /// <summary>
    /// Spawns a looping background entity at the given position and records it in background.
    /// </summary>
    void CreateBackObject(string name, Vector3 vec3, int index = 0)
    {
        CustomEntityComponent o = levelFactory.GetObject(name, index);
        o.SetState("default", WrapMode.Loop, false, true, true);
        o.transform.localPosition = vec3;
        background.Add(o.gameObject);
    }

    private void CreateBackground()
    {
        CreateBackObject(settings.backgroundTop, settings.backgroundTopPos);
        CreateBackObject(settings.backgroundBtm, settings.backgroundBtmPos);
        CreateBackObject(settings.roadPieceName, settings.roadPos);
    }

    private void CreateGameField()
    {
        gameField = new MRGUIGameField(gameManager);
    }

    public void CreateTaskField()
    {
        CustomEntityComponent o = levelFactory.GetObject(settings.taskName, 0);
        o.SetState("default", WrapMode.Loop, false, true, true);
        o.transform.localPosition = settings.taskPosition;

        textBaloon = o.gameObject;
        // textField lives on the balloon's own GameObject, so the two deactivations in
        // OnGameFinish act on the same object.
        GameObject go = o.gameObject;

        TextMesh t = AddTextToObject(go);
        this.textField = t;
        textField.color = new Color(0.176470593F, 0.2901961F, 0.596078455F, 1);
    }

    /// <summary>
    /// Adds two yellow labels for the session's move count and taskMax. Their text is set once
    /// here, and the labels are kept in debugTexts.
    /// </summary>
    public void CreateDebugInfo()
    {
        GameObject go = new GameObject { name = "movesCounter" };
        GameObject go2 = go;
        go2.transform.parent = this.gameManager.transform;
        go2.transform.localPosition = new Vector3(-200, 448, -1000);
        TextMesh tMesh = AddTextToObject(go2);
        debugTexts.Add(tMesh);
        tMesh.text = "moves: " + gameManager.session.modeMovesCount;
        tMesh.characterSize = 10;
        tMesh.color = Color.yellow;

        go = new GameObject { name = "taskMax" };
        go2 = go;
        go2.transform.parent = this.gameManager.transform;
        go2.transform.localPosition = new Vector3(-190, 411, -1000);
        tMesh = AddTextToObject(go2);
        debugTexts.Add(tMesh);
        tMesh.text = "taskMax: " + gameManager.session.taskMax;
        tMesh.characterSize = 10;
        tMesh.color = Color.yellow;
    }

    /// <summary>
    /// Adds a TextMesh with the shared font and these defaults: taskFontSize, black, centered, on
    /// the Interactive sorting layer. It reads the MeshRenderer that Unity adds with a TextMesh.
    /// Callers override the defaults afterward.
    /// </summary>
    public TextMesh AddTextToObject(GameObject go)
    {
        var mesh = go.AddComponent<TextMesh>();
        MeshRenderer r = go.GetComponent<MeshRenderer>();
        r.sortingLayerName = "Interactive";
        mesh.characterSize = settings.taskFontSize;
        mesh.color = Color.black;
        mesh.anchor = TextAnchor.MiddleCenter;
        mesh.font = defaultTextFont;
        return mesh;
    }

    /// <summary>
    /// The spoken number comes from gameManager.taskNumber, not from text.
    /// </summary>
    public void SetTaskText(string text)
    {
        this.textField.text = text;

        PlayTaskSound(gameManager.taskNumber);
    }

    public void CreateWeldano()
    {
        // The car is picked by prefix plus the 1-based index, e.g. the prefix followed by 1 when
        // CarIndex is 0.
        var animator = GenerateObject(this.settings.carPrefix + currentCarIndex);
        this.weldano = new MRGUICharacter(animator, "Weldano", this.settings);
        this.weldano.SetPosition(settings.weldanoPosition);
    }

    /// <summary>
    /// Sets the car's one-shot and looping states from the first two weldanoStates entries, then
    /// queues an MRGUIChangeCharacterState on the rest queue.
    /// </summary>
    private void SetWeldanoStartState()
    {
        weldano.onceState = this.settings.weldanoStates[0];
        weldano.loopedState = this.settings.weldanoStates[1];
        weldano.delay = -1;

        gameManager.EnqueueRest(new MRGUIChangeCharacterState());
    }
}
