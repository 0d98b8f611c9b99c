/*
 * Builds the bike minigame scene during Init: it adds a camera jump component, an object pool, a
 * road of two background copies with obstacle containers, and the player bike with its input,
 * movement, state machine, collider and effects. CreateRoad runs before CreatePlayerBike, and both
 * read BikeLogic.Instance, so that instance must already exist. The BikeEffectsPlayer field is
 * filled in CreatePlayerBike, and BikeTutorial later pauses and unpauses it.
 */
using UnityEngine;

//Класс, отвечающий за создание и расположение объектов на экране во время игры в Байк-миниигру
public class BikeView : MonoBehaviour
{
    public LevelFactory levelFactory;

    private ScenariosObject scenario;

    public BikeEffectsPlayer BikeEffectsPlayer;

    public void Init(LevelFactory levelFactory, ScenariosObject scenario)
    {
        this.levelFactory = levelFactory;
        this.scenario = scenario;
        Camera.main.gameObject.AddComponent<BikeCameraJump>().Init();
        BikeObjectPool objectPoolManager;
        objectPoolManager = gameObject.AddComponent<BikeObjectPool>();
        objectPoolManager.Init(levelFactory);
        CreateRoad();
        CreatePlayerBike();
    }

    private void CreateRoad()
    {
        // The GUI is built only the first time. On later runs the existing instance is reset
        // instead: the condition text comes from CurrentGameCondition and the fuel bar is refilled
        // to 100.
        if (BikeGUI.Instance == null)
        {
            // GameObject.Find returns null if no active object named game_panel exists, and
            // AddComponent would then throw.
            GameObject PauseButton = GameObject.Find("game_panel");
            PauseButton.AddComponent<BikeGUI>().BuildGui(levelFactory);
        }
        else
        {
            BikeGUI.Instance.conditionText.text = BikeLogic.Instance.CurrentGameCondition.ToString();
            BikeFuelManager.Instance.ChangeFuelBarFillAmount(100);
        }

        GameObject road = new GameObject("Road");
        road.transform.SetParent(this.transform);

        BikeRoadMovement roadMovementScript = road.AddComponent<BikeRoadMovement>();

        string backgroundName = BikeStringNames.backgrounds[0];

        CustomEntityComponent roadBack = levelFactory.GetObject(backgroundName);
        roadBack.SetState("default", WrapMode.Loop, false, true);
        roadBack.transform.position = new Vector3(0, 0, 0);
        roadBack.transform.SetParent(road.transform);
        // The scale is read from the first background and handed to BikeRoadMovement along with
        // both placeholders.
        Vector3 scaleToSet = roadBack.wrapper.placeHolder.transform.localScale;
        roadBack.name = "road_part_one";

        // Instantiate copies the already configured background, and the copy is parented under
        // Road on the next line.
        CustomEntityComponent roadBackCopy = Instantiate(roadBack);
        roadBackCopy.transform.SetParent(road.transform);
        roadBackCopy.name = "road_part_two";
        
        GameObject staticContainerOne = new GameObject("StaticObstaclesContainerOne");
        GameObject staticContainerTwo = new GameObject("StaticObstaclesContainerTwo");
        GameObject moveableContainerOne = new GameObject("MoveableObstaclesContainerOne");
        GameObject moveableContainerTwo = new GameObject("MoveableObstaclesContainerTwo");
        
        moveableContainerOne.transform.SetParent(roadBack.transform);
        moveableContainerTwo.transform.SetParent(roadBackCopy.transform);

        // Moveable containers sit at local z -1, one unit off the static containers, which stay at
        // the background's origin.
        moveableContainerOne.transform.localPosition = new Vector3(0, 0, -1);
        moveableContainerTwo.transform.localPosition = new Vector3(0, 0, -1);
        
        staticContainerOne.transform.SetParent(roadBack.transform);
        staticContainerTwo.transform.SetParent(roadBackCopy.transform);

        staticContainerOne.transform.localPosition = Vector3.zero;
        staticContainerTwo.transform.localPosition = Vector3.zero;
        
        BikeScenariosManager scenariosManager = road.AddComponent<BikeScenariosManager>();

        // Bundles both halves' container pairs with the scenario, so BikeScenariosManager knows
        // where to place each obstacle kind.
        BikeObstaclesContainer containers = new BikeObstaclesContainer
        {
            staticContainerOne = staticContainerOne.transform,
            staticContainerTwo = staticContainerTwo.transform,
            moveableContainerOne = moveableContainerOne.transform,
            moveableContainerTwo = moveableContainerTwo.transform,
            scenario = scenario
        };

        scenariosManager.Init(containers);

        roadMovementScript.Init(roadBack.wrapper.placeHolder.transform, roadBackCopy.wrapper.placeHolder.transform, scaleToSet, moveableContainerOne.transform,
            moveableContainerTwo.transform, staticContainerOne.transform, staticContainerTwo.transform);
    }

    private void CreatePlayerBike()
    {
        // BikeIndex must be a valid index into BikeStringNames.bikes, which has three entries.
        string bikeName = BikeStringNames.bikes[BikeLogic.Instance.BikeIndex];

        CustomEntityComponent bike = levelFactory.GetObject(bikeName);
        bike.SetState("idle", WrapMode.Loop, false, true);

        BikeEffectsPlayer = gameObject.AddComponent<BikeEffectsPlayer>();
        BikeEffectsPlayer.Init(bike);

        // This player sits on the view object and only plays AFTER_FAIL on the bike animation. A
        // separate BikeStateAnimationPlayer is added to the bike below and passed to the player
        // state machine.
        BikeStateAnimationPlayer stateMachine = gameObject.AddComponent<BikeStateAnimationPlayer>();

        stateMachine.PlayLabel(BikeStringNames.AFTER_FAIL, bike.wrapper.swfAnimation);

        BikeInputController inputController = bike.gameObject.AddComponent<BikeInputController>();
        BikePlayerStateMachine playerStateMachine = bike.gameObject.AddComponent<BikePlayerStateMachine>();
        BikePlayerMovement playerMovement = bike.gameObject.AddComponent<BikePlayerMovement>();
        playerMovement.Init(bike.wrapper.swfAnimation);
        BoxCollider2D boxColliderBike = bike.gameObject.AddComponent<BoxCollider2D>();
        // Collider size and offset are in the bike object's local units.
        boxColliderBike.size = new Vector2(104, 143);
        boxColliderBike.offset = new Vector2(0.2f, 10.5f);

        Rigidbody2D rigidBody = bike.gameObject.AddComponent<Rigidbody2D>();
        // Kinematic, so physics does not move the bike, while the body still lets
        // BikeCollisionDetector's 2D contacts be reported.
        rigidBody.isKinematic = true;

        BikeCollisionDetector collisionDetector = bike.gameObject.AddComponent<BikeCollisionDetector>();
        BikeStateAnimationPlayer stateAnimationPlayer = bike.gameObject.AddComponent<BikeStateAnimationPlayer>();
        playerStateMachine.Init(bike, boxColliderBike, stateAnimationPlayer, gameObject.transform);
    }

    /// <summary>
    /// Creates a centred text mesh child at local (250, 0, -1) under the container. If the font
    /// resource is missing, the as-cast leaves the font null.
    /// </summary>
    private TextMesh CreateScenarioIdTextMesh(Transform container)
    {
        GameObject twistedCollider = new GameObject("id textmesh");
        twistedCollider.transform.SetParent(container);

        twistedCollider.transform.localPosition = new Vector3(250f, 0f, -1f);

        twistedCollider.AddComponent<MeshRenderer>();
        TextMesh textMesh = twistedCollider.AddComponent<TextMesh>();

        textMesh.alignment = TextAlignment.Center;
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.characterSize = 28;

        textMesh.font = Resources.Load("Fonts/DRAguSans-Bold") as Font;
        textMesh.richText = false;
        return textMesh;
    }
}
