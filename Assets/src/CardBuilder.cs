/*
 * Builds the Unity object tree for one card of a level: an inactive root holding a CardComponent,
 * a game engine, static background pictures or looping animations, and one object per interactive
 * entity. For each entity, a base touch, drag or drop-zone component is chosen first, and then one
 * component per scenario is attached from a table of scenario ids, with a LuaScriptComponent for
 * ids that are not in the table. The card component is created before everything else because
 * later steps register touch components, drop zones and entity components in its lists. The
 * dragToTap flag carries a decision from the base-behaviour step into the rest of the entity's
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardEngine;
using Braredex.SWF;
using UnityEngine;

public class CardBuilder
{
    /// <summary>
    /// Root of the card being built; each BuildCard call replaces it, and all static and
    /// interactive objects are parented under it.
    /// </summary>
    protected GameObject cardBase;
    protected Card[] cards = null;
    /// <summary>
    /// Set while one entity is being set up when it has scenario 15835 or 16186, and cleared before
    /// that entity's setup finishes, so it never carries over to the next entity.
    /// </summary>
    private bool dragToTap;

    /// <summary>
    /// Component on the current root; the touch, drop-zone and entity lists of this component are
    /// filled as objects are created.
    /// </summary>
    private CardComponent cardComponent;

    /// <summary>
    /// Keys are compared with each scenario's file value. Several ids share one component type, and
    /// any id not listed falls back to a LuaScriptComponent.
    /// </summary>
    private readonly Dictionary<string, Type> ScenarioMappings = new Dictionary<string, Type>
{
        {"4915", typeof (DummyComponent)},
        {"4935", typeof (ZoneAlignmentComponent)},
        {"4959", typeof (DummyComponent)},
        {"5157", typeof (OrderByYComponent)},
        {"5237", typeof (OnFocusComponent)},
		{"5406", typeof (ShakeComponent)},
		{"5952", typeof (RandomizerComponent)},
		{"6156", typeof (DragComponent)},
        {"7068", typeof (DummyComponent)},
        {"7085", typeof (TextChangeComponent)},
        {"9183", typeof (JumpOnTapComponent)},
        {"9508", typeof (DragInBoxComponent)},
        {"9517", typeof (ZoneAlignmentComponent)},
        {"9726", typeof (DragComponent)},
        {"9982", typeof (CustomMovementComponent)},
        {"10540", typeof (CalculatorComponent)},
        {"10805", typeof (ObserverComponent)},
        {"11330", typeof (StateFillerComponent)},
        
        {"11673", typeof (DummyComponent)},
        {"12179", typeof (CustomMovementComponent)},
        {"12255", typeof (CounterComponent)},
        {"12329", typeof (StartDelayComponent)},
        {"12368", typeof (StateFillerComponent)},
        {"13419", typeof (StateFillerComponent)},
        {"13420", typeof (DropZoneComponent)},
        {"13830", typeof (ArrangeOnDropComponent)},
        {"14352", typeof (TagObserverComponent)},
        {"14408", typeof (ActivityObserverComponent)},
        {"14986", typeof (StateFillerComponent)},
        {"15694", typeof (DragComponent)},
        {"15835", typeof (ComponentSwitcherComponent)},
        {"15878", typeof (StartHandComponent)},
        {"16186", typeof (DragReturnerComponent)},
        {"16210", typeof (DummyComponent)},
        {"16228", typeof (StateFillerComponent)},
        {"16229", typeof (StateFillerComponent)},
        {"16251", typeof (StateFillerComponent)},
        {"16432", typeof (StateFillerComponent)},
        {"16750", typeof (ActivatorComponent)},
        {"18418", typeof (JumpOnSuccessComponent)},
        {"18593", typeof (JumpOnDragSuccessComponent)},
        {"18948", typeof (OneNineTagObserverComponent)},
        {"19253", typeof (ArrangeOnDropComponent)},
        {"20272", typeof (ZoneHighlightComponent)},
        {"20898", typeof (ArrangeOnDropComponent)},
        {"22931", typeof (StateFillerComponent)},
        {"23187", typeof (DropZoneActivatorComponent)},
        {"23839", typeof (LabelSynchronizerComponent)},
        {"28255", typeof (LabelSynchronizerComponent)},
        {"32997", typeof (UnityTouchHolderComponent)},
        {"38266", typeof (SkipFinalAnimation)},
    };

    public CardBuilder(Level level)
    {
        Init(level.cards.ToArray());
    }

	public int CardsCount
	{
		get { return cards.Length; }
	}

    /// <summary>
    /// Only the first call stores an array; later calls, including those from further constructors
    /// on the same instance, are ignored.
    /// </summary>
    public void Init(Card[] cards)
    {
        if (this.cards != null)
            return;
        this.cards = cards;
    }

    /// <summary>
    /// The root is created inactive at the origin and returned still inactive. The order matters:
    /// the card component must exist before the engine and object setup use its lists. An index
    /// outside the array throws here, unlike GetCard.
    /// </summary>
    public virtual GameObject BuildCard(int currentCardNumber)
    {
        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_CARD_PREPARE);
        Card currentCard = cards[currentCardNumber];

        cardBase = new GameObject("Card_" + currentCard.id);
        cardBase.SetActive(false);
        cardBase.transform.position = Vector3.zero;

        CreateBaseCard(currentCard);

        CreateEngine(currentCard);

        CreateStaticObjects(currentCard);

        CreateInterractiveObjects(currentCard);

        cardBase.AddComponent<DragableAnimationComponent>();

        return cardBase;
    }

    /// <summary>
    /// Returns null outside 0..CardsCount-1. For example, with 3 cards, index 3 or -1 gives null.
    /// </summary>
    public Card GetCard(int cardNumber)
    {
        if (cardNumber < 0 || cardNumber > CardsCount - 1)
        {
            return null;
        }

        Card currentCard = cards[cardNumber];

        return currentCard;
    }

    protected void CreateBaseCard(Card currentCard)
    {
        cardComponent = cardBase.AddComponent<CardComponent>();
        cardComponent.Init(currentCard);
    }

    private void CreateInterractiveObjects(Card currentCard)
    {
        foreach (Entity item in currentCard.cardObjects)
        {
            BuildSwfAnimationView(item);
        }
    }

    /// <summary>
    /// Tap and drag-and-drop cards share the same HibrideEngine, which needs Init after being
    /// added. Any other engine type throws.
    /// </summary>
    private void CreateEngine(Card currentCard)
    {
        switch (currentCard.skin.engineType)
        {
            case EngineType.Engine:
                cardBase.AddComponent<Engine>();
                break;
            case EngineType.TapEngine:
            case EngineType.DragAndDropEngine:
                var engine = cardBase.AddComponent<HibrideEngine>();
                engine.Init();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The template prefab is expected to carry a SwfWrapper, which the next step reads. The name
    /// joins the entity id and the object id, so entity "7" with object "12" becomes "7_12".
    /// </summary>
    private void BuildSwfAnimationView(Entity item)
    {
        var obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Object_Template"));
        obj.name = item.id + "_" + item.interactiveObject.id;
        obj.transform.parent = cardBase.transform;
        obj.transform.localPosition = item.position;

        ConfigurateSWFComponent(item, obj);
        SetInterractiveBehaviour(item, obj);
    }

    private void ConfigurateSWFComponent(Entity item, GameObject go)
    {
        var wrapper = go.GetComponent<SwfWrapper>();
        wrapper.SortingLayerName = "Game";
        // The z of the position doubles as the draw order and is truncated, so z = 3.7 sorts as 3.
        wrapper.SortingOrder = (int)item.position.z;
    }

    /// <summary>
    /// The entity component is registered with the card before any behaviour is added. The base
    /// component is chosen first so that scenario components derived from PlayableComponent can
    /// find it.
    /// </summary>
    private void SetInterractiveBehaviour(Entity item, GameObject go)
    {
        var entityComponent = go.AddComponent<EntityComponent>();
        cardComponent.entitiesComponents.Add(entityComponent);

        SetBaseInterractiveBehaviour(item, go);

        if (item.interactiveObject.movementSettings != null &&
            item.interactiveObject.movementSettings.movementType != MovementType.NoMovement)
        {
            go.AddComponent<LinearMovementComponent>();
        }

        if (item.scenarios.Count > 0)
        {
            foreach (var scenario in item.scenarios)
            {
                var file = scenario.file;
                if (ScenarioMappings.ContainsKey(file))
                {
                    IScenarioParamsSetter paramsSetter;

                    // Types derived from PlayableComponent are looked up rather than added, so
                    // they reuse the base component added earlier. If the object has none,
                    // GetComponent gives null and only a warning is logged.
                    if (ScenarioMappings[file].IsSubclassOf(typeof(PlayableComponent)))
                    {
                        paramsSetter = go.GetComponent(ScenarioMappings[file]) as IScenarioParamsSetter;
                    }
                    else
                    {
                        paramsSetter = go.AddComponent(ScenarioMappings[file]) as IScenarioParamsSetter;
                    }

                    if (paramsSetter == null)
                    {
                        Debug.LogWarningStatistics("component for script " + file + " is null! Game object = " + go.name);
                    }
                    else if (scenario.jVars != null)
                    {
                        paramsSetter.SetParamsFromJVars(scenario.jVars, file, item);
                    }
                    else
                    {
                        // One Lua state is created on first need and reused for every later entity
                        // and card built by this builder.
                        if (context == null)
                        {
                            context = new LuaInterface.Lua();
                        }
                        var dictionaryVars = ScenarioParamsConverter.GetScenarioVarsFromLua(scenario.vars, context);
                        if (dictionaryVars.Count > 0)
                        {
                            paramsSetter.SetParamsFromLua(dictionaryVars, file, item);
                        }
                    }
                }
                else
                {
                    // A scenario id missing from the table is logged as an error but still runs,
                    // through a Lua script component that loads the scenario by the same id.
                    Debug.LogErrorStatistics("Lua component = " + file + " is missing ");

                    var luaComponent = go.AddComponent<LuaScriptComponent>();
                    luaComponent.luaPath = file;
                    luaComponent.vars = scenario.vars;
                    luaComponent.scenario = Holder.ResourceLoader.GetScenario(file);
                }
            }
        }

        // The saved id, name, tag, animations, sounds and particles are written back onto the
        // entity's interactive object after it is replaced by a TapObject. The entity component is
        // then initialised from item1. The flag is cleared here so that the next entity starts
        // unset.
        if (dragToTap)
        {
            var oldInteractiveObject = new InteractiveObject
                           {
                               id = item.interactiveObject.id,
                               name = item.interactiveObject.name,
                               tag = item.interactiveObject.tag,
                               animations = item.interactiveObject.animations,
                               sounds = item.interactiveObject.sounds,
                               particles = item.interactiveObject.particles
                           };
            var item1 = item;
            item1.interactiveObject = new TapObject();
            item.interactiveObject.id = oldInteractiveObject.id;
            item.interactiveObject.name = oldInteractiveObject.name;
            item.interactiveObject.tag = oldInteractiveObject.tag;
            item.interactiveObject.animations = oldInteractiveObject.animations;
            item.interactiveObject.sounds = oldInteractiveObject.sounds;
            item.interactiveObject.particles = oldInteractiveObject.particles;
            dragToTap = false;
            entityComponent.Init(item1);
        }
        else
        {
            entityComponent.Init(item);
        }
    }

    /// <summary>
    /// Checks run in a fixed order. Scenario 15835 or 16186 forces a tap setup whatever the object
    /// type. Otherwise, the "s:ignore" tag gives only a PlayableComponent, and only after that do
    /// drag, drop-zone and tap objects get their own components. An object that matches none of
    /// these gets no base component.
    /// </summary>
    private void SetBaseInterractiveBehaviour(Entity item, GameObject go)
    {
        if (item.scenarios.Count > 0)
        {
            foreach (var scenario in item.scenarios)
            {
                // The flag is only ever set here, never cleared, so one matching scenario among
                // several is enough.
                if (scenario.file == "15835" || scenario.file == "16186")
                {
                    dragToTap = true;
                }
            }
        }

        if (dragToTap)
        {
            // Tap and drag objects register their TouchComponent with the card; drop zones go into
            // a separate list.
            cardComponent.touchComponents.Add(go.AddComponent<TouchComponent>());
            go.AddComponent<TapComponent>();
        }
        else if (item.tags.Contains("s:ignore"))
        {
            go.name = "[s:ignore] " + go.name;
            go.AddComponent<PlayableComponent>();
        } 
        else if (item.interactiveObject is DragObject)
        {
            cardComponent.touchComponents.Add(go.AddComponent<TouchComponent>());
            go.AddComponent<DragComponent>();
        }
        else if (item.interactiveObject is DropZoneObject)
        {
            var c = go.AddComponent<DropZoneComponent>();
            cardComponent.dropZoneComponents.Add(c);
        }
        else if (item.interactiveObject is TapObject)
        {
            cardComponent.touchComponents.Add(go.AddComponent<TouchComponent>());
            go.AddComponent<TapComponent>();
        }
    }

    /// <summary>
    /// Static objects come only from the card's current layer. Each becomes either a looping
    /// animation or a textured quad, and both kinds take their sorting order from the truncated z
    /// of their position.
    /// </summary>
    private void CreateStaticObjects(Card currentCard)
    {
        foreach (StaticObject staticObject in currentCard.CurrentLayer.staticObjects)
        {
            GameObject go = null;
            // Animation files get an AnimationPlayer driven through a SwfWrapper and start playing
            // immediately, on a loop.
            if (Holder.ResourceLoader.IsAnimation(staticObject.fileId))
            {
                go = new GameObject("[Static Object] " + staticObject.fileId);
                AnimationPlayer animationPlayer = go.AddComponent<AnimationPlayer>();
                SwfWrapper wrapper = go.AddComponent<SwfWrapper>();
                wrapper.swfAnimation = animationPlayer;
                wrapper.SortingLayerName = staticObject.orderLayer;
                wrapper.SortingOrder = (int)staticObject.position.z;
                wrapper.Play(staticObject.fileId, staticObject.label, true, true, WrapMode.Loop);
            }
            else
            {
                // Each quad gets its own new material. Its size is the texture size times the file
                // scale, so a 256×128 texture at scale 0.5 gives a local scale of (128, 64, 1).
                go = UnityEngine.Object.Instantiate(Resources.Load("Quad")) as GameObject;
                TextureFile textureFile = Holder.ResourceLoader.GetTexture2D(staticObject.fileId);
                MeshRenderer mr = go.GetComponent<MeshRenderer>();
                mr.material = new Material(Resources.Load<Shader>("shader"));
                mr.material.mainTexture = textureFile.texture2D;
                go.transform.localScale = new Vector3(mr.material.mainTexture.width * textureFile.scale,
                    mr.material.mainTexture.height * textureFile.scale, 1);
                mr.sortingLayerName = staticObject.orderLayer;
                mr.sortingOrder = (int)staticObject.position.z;
            }

            // Parenting happens before the local position is set, so the position is relative to
            // the card root.
            go.transform.parent = cardBase.transform;
            go.transform.localPosition = staticObject.position;
        }
    }

    /// <summary>
    /// Created lazily by SetInterractiveBehaviour and kept for the life of the builder.
    /// </summary>
    private LuaInterface.Lua context;
}
