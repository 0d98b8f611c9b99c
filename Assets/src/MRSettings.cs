/*
 * Holds the configuration for the number-racing game: asset names, positions, parallax layers, gem
 * and car animation state names, and a ScenarioSettings block read from the scenario's jVars. The
 * constructor converts those jVars and falls back to a default ScenarioSettings when the
 * conversion returns null. GetGameModeSettings maps a mode index to the easy, normal or hard list
 * of ModeStep entries. ParallaxWorldMovementSettings builds a new right-to-left MovementSettings
 * on every call, so callers never share one instance.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Types = MRGlobals.Types;

/// <summary>
/// A plain class rather than a component, so every value comes from field initializers or from the
/// constructor.
/// </summary>
public class MRSettings 
{
    public string appName = "MathRace";

    public float tutorialGemsLightDelay;

    //настройки, требующиеся для првоерки результата (и хололный старт)
    public ScenarioSettings scenarioSettings;

    //SCALE
    public float gameFieldScale  = 1f;

    //BACKGROUND & ROAD
    public string backgroundTop = "background_top"; //опорный максимальный слой фона
    public Vector3 backgroundTopPos = new Vector3(0,-218,-100);
    public string backgroundBtm = "background_btm"; //опорный минимальный слой
    public Vector3 backgroundBtmPos = new Vector3(0,377,0);

    public string roadPieceName = "road";
    public Vector3 roadPos = new Vector3(0,150,-20);

    //PARALLAX
    public List<string> parallaxLayersNames = new List<string>(){ "back_row", "middle_row", "top_row" };       //ID слоев для параллаксинга
    /// <summary>
    /// These lists are read in parallel with parallaxLayersNames by index. For example, index 0 is
    /// "back_row" with 2 elements and a speed coefficient of 0.05, while index 2 is "top_row" with
    /// 6 elements and 1, so the lists must keep the same length and order.
    /// </summary>
    public List<int> parallaxLayersCount = new List<int>(){ 2, 4, 6 };                                    //кол-во элементов для каждого слоя
    public List<float> parallaxLayersCoeffs = new List<float>(){ 0.05f, 0.2f, 1f };                           //текущий коэфициент скорости на каждый слой

    /// <summary>
    /// The three entries follow the same back, middle and front order as parallaxLayersNames.
    /// </summary>
    public Vector3[] rowPositions = new Vector3[]
    {
        new Vector3(-200,360,-5),          //позиция заднего слоя
        new Vector3(-400,200,-10),          //позиция среднего слоя
        new Vector3(-450,200,-15),          //позиция переднего слоя
    };

    //кадры размещения декораций для фона
    public List<Rect> frames = new List<Rect>(){
        new Rect(-800,110,1280,490),
        new Rect(-500,120,780,490),
        new Rect(-500,120,780,490)
    };

    //SCENE
    public string mode = "easy";
    public int modeStepsCount = 4;

    //GAMEFIELD
    public Vector3 gameFieldOffset = new Vector3(-10,-150,-100);

    public float cellWidth = 107;
    public float cellHeight = 107;

    public Vector2 cellOffset = new Vector2(5,5);

    //TASKS
    public int tutorialStepsCount = 3; //кол-во шагов туториала
    public Vector3 handOffset = new Vector3(50,-70,-200);
    public float handMoveTime = 1.3f; // время перелетания руки с одного задания на другое

    //GEM
    public float gemFallDownTime = 0.05f;   //время падения каждого из кристаллов
    public Vector3 gemOffset = new Vector3(0,0,-150);   //кристаллы должны быть на переднем плане
    public string gemName = "gem";
    public string numberTexturePrefix = "number";
    public float gemCollisionRadius = 50;       //расстояние взаимодействия кристаллов

    /// <summary>
    /// Gem animation state names; the list order runs from the idle state through the drive-over,
    /// fail, hint and success animations.
    /// </summary>
    public List<string> defaultStates = new List<string>(){
        "idle",      
        "onDrow", //анимация, срабатывающая при первом наезде машины на кристалл
        "afterDrow", //дальнейшая анимация паденя кристалла
        "fail", //анимация неправильного выбора
        "Hint", //анимация попытки запуститься с кристалла, ранее срабатывавшего на выбор неправильного выбора
        "Success", //анимация происходит в момент падения кристалла, в случае, если выбор был верный
	    "fail2",
	    "fadeIn"
    };

    //TASK
    public string taskName = "task_foreground";
    public Vector3 taskPosition = new Vector3(0,420,-90);
    public int taskFontSize = 20;

    //WELDANO
    public string carPrefix = "car"; //префикс машин
    public Vector3 weldanoPosition = new Vector3(0, 300, -100);
    public int carCount = 4; //число разновидностей машин
    
    /* фиксированные состояния машины:
    1. onStart - появление на экране
    2. idle - покой
    3. speedup_start - начало ускорения
    4. speedup_end - конец ускорения
    5. speedup_loop - ускорения
    6. onfail - обычный боксерский взрыв при падении
     */
    public List<string> weldanoStates = new List<string>(){
        "onStart", "idle", "speedup_start", "speedup_loop", "speedup_end",  "onfail"
    };

    //PROGRESS BAR
    public string progressBarBack = "progress_bar_back";
    public string progressBarFiller = "progress_bar_colored";
    public string progressBarTop = "progress_bar_cover";
    public Vector3 distanceTextPosition = new Vector3(305, 455, -1000);

    //SOUNDS
    public enum Sounds
    {
        //MOST COMMMON
        CarShutDown,
        FuelBarEmpty,
        FuelBarFull,

        GemChoiceWrong, //THUNDERSTROKE - SPARKLING SOUND - USED IN BLOCK WITH CHOICE

        NumberSelect, //ARROW - USED IN BLOCK WITH CHOICE,
        NumberExplodes, //PUNCH - USD IN BLOCK WITH CHOICE

        WeldanoCarStart, // MOTOR
        CarSpeedUp,
        CarSpeedSlowDown,
    }

    //PROGRESS BAR
    public string progressBarAnimName = "progressBar";

    //CONNECTOR
    public string connectorName = "connector";  // синглтон для вызова анимаций
    public string connectorDefaultState = "default";

    //HAND
    public string handName = "hand";

    /// <summary>
    /// When ConvertJVars yields null, the `??` supplies a ScenarioSettings with its initializer
    /// values, for example a 3×3 field. Its modes field is then a default Modes struct whose easy,
    /// normal and hard lists are all null.
    /// </summary>
    public MRSettings(ScenariosObject scenario)
    {
        scenarioSettings = ScenarioParamsConverter.ConvertJVars<ScenarioSettings>(scenario.jVars) ?? new ScenarioSettings();
    }

    /// <summary>
    /// minSpeed and maxSpeed are both 30, so the speed range holds a single value. The spawn frame
    /// is built here rather than taken from the frames list.
    /// </summary>
    public MovementSettings ParallaxWorldMovementSettings()
    {
        MovementSettings itemMovementData = new MovementSettings();
        Zone flockSpawnZone = new Zone ();
        flockSpawnZone.id = "001";
        flockSpawnZone.placementType = "none";
        flockSpawnZone.frame = new Rect(-700, 110, 1280, 490);

        itemMovementData.movementType = MovementType.HorizontalFromRightToLeftMovement;
        itemMovementData.movementZone = flockSpawnZone;
        itemMovementData.minSpeed = 30;
        itemMovementData.maxSpeed = 30;
        return itemMovementData;
    }

    /// <summary>
    /// Index 1 gives easy, 2 gives normal and 3 gives hard; any other value, including 0, returns
    /// null. The result is also null when the scenario supplied no modes, so callers must check it.
    /// </summary>
    public List<ModeStep> GetGameModeSettings(int modeInd = 1)
    {
        switch (modeInd) {
            case 1:
                return scenarioSettings.modes.easy;
            case 2:
                return scenarioSettings.modes.normal;
            case 3:
                return scenarioSettings.modes.hard;
            default:
                return null;
        }
    }

    /// <summary>
    /// A struct, so reading an element from a List&lt;ModeStep&gt; returns a copy. Changing a field
    /// on that copy leaves the list unchanged.
    /// </summary>
    public struct ModeStep
    {
        public float progressSpeed;
        public int maxTaskNumber;
        public int fieldMaxNum;
        public int moves;
    }

    /// <summary>
    /// The default value of this struct has all three lists set to null.
    /// </summary>
    public struct Modes
    {
        public List<ModeStep> easy;
        public List<ModeStep> normal;
        public List<ModeStep> hard;
    }

    /// <summary>
    /// The initializer values here apply whenever the constructor falls back to new
    /// ScenarioSettings().
    /// </summary>
    public class ScenarioSettings
    {
        public Modes modes;
        //кол-во колонок на поле
        public int cols = 3;
        //кол-во строк на поле
        public int rows = 3;
        public int progressBarCapacity = 1;
        public float progressBarStartCoef = 1;
        public float roadTreesInterval = 150;
        public float progressBarRefill = 2;
        public float normalParallaxSpeed = 750;
        public float maxParallaxSpeedCoef = 5;
        public float speedUpSpeed = 900;
        public float progressBarAddSpeed = 1;
        public float distanceSpeed = 0.5f;
        public float distnceCoef = 10; //в километрах - показания спидометра
        public float progressBarLoopDelay = 3;
    }
}
