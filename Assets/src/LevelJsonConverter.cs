/*
 * Converts an already deserialized level description into the runtime Level model.
 * LevelParsingJson first gives every file an id taken from its path, then builds layers, skins,
 * templates and finally the level with its cards and entities. The order matters because each step
 * reads what the earlier ones stored. Skins look up their background in gameLayers, and cards look
 * up skins, templates and layers by id. JSON strings become enums through the lookup dictionaries
 * filled in the constructor. Results build up in the public dictionaries, which are never cleared,
 * so converting a second level that reuses an id makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class LevelJsonConverter : System.IDisposable
{
    /// <summary>
    /// These binding tables map JSON strings to enum values. Most are read with the indexer, so an
    /// unknown string throws KeyNotFoundException. The engine table is the exception:
    /// ConstructSkins checks ContainsKey first.
    /// </summary>
    private readonly Dictionary<string,TapActionType> bindingActionTypes; 
    private readonly Dictionary<string, MovementType> bindingMovementType;
    private readonly Dictionary<string, EngineType> bindingEngines;
    private readonly Dictionary<string, ReturnMode> bindingReturnMode;
    private readonly Dictionary<string, DropBehavior> bindingDropBehavior;
    
    public LevelJsonObject levelJsonObject;
    public Level level;
    public Dictionary<string, Layer> gameLayers;
    public Dictionary<string, Skin> skins;
    public Dictionary<string, Template> templates;
    /// <summary>
    /// Holds the same dictionary object as the JSON's files. The id assignment in LevelParsingJson
    /// therefore changes the FileObjects of the source in place.
    /// </summary>
    public Dictionary<string, FileObject> files;
    public List<string> filesList;

    /// <summary>
    /// Creates the result dictionaries and the string-to-enum tables. files is not created here;
    /// LevelParsingJson assigns it.
    /// </summary>
    public LevelJsonConverter()
    {
        gameLayers = new Dictionary<string, Layer>();
        skins = new Dictionary<string, Skin>();
        templates = new Dictionary<string, Template>();

        bindingActionTypes = new Dictionary<string, TapActionType>
        {
            {"freeze",TapActionType.Freeze},
            {"leave", TapActionType.Leave},
            {"hide", TapActionType.Hide},
            {"moveOut", TapActionType.MoveOut}
        };
        bindingMovementType = new Dictionary<string, MovementType>
        {
            {"floating",MovementType.FloatingMovement},
            {"horizontal",MovementType.HorizontalMovement},
            {"leftToRight",MovementType.HorizontalFromLeftToRightMovement},
            {"rightToLeft",MovementType.HorizontalFromRightToLeftMovement},
            {"vertical",MovementType.VerticalMovement},
            {"bottomToTop",MovementType.VerticalFromBottomToTopMovement},
            {"topToBottom",MovementType.VerticalFromTopToBottomMovement}
        };
        // Engine ids missing from this table fall back to EngineType.Engine in ConstructSkins
        // instead of throwing.
        bindingEngines = new Dictionary<string, EngineType>
        {
            {"PEBubbleEngine",EngineType.TapEngine},
            {"PEDragNDropEngine",EngineType.DragAndDropEngine}
        };
        bindingReturnMode = new Dictionary<string, ReturnMode>
        {
            {"moveToStart",ReturnMode.MoveToStart},
            {"jumpToStart",ReturnMode.JumpToStart},
            {"stay",ReturnMode.Stay}

        };
        bindingDropBehavior = new Dictionary<string, DropBehavior>
        {
            {"disappear",DropBehavior.Disappear},
            {"locked",DropBehavior.StandStill},
            {"keepMoving",DropBehavior.MoveIfYouWish}
        };
    }

    /// <summary>
    /// Fills the converter's dictionaries from the given object and returns the assembled Level.
    /// The Level is also kept in the level field.
    /// </summary>
    public Level LevelParsingJson(LevelJsonObject levelJsonObject)
    {
        this.levelJsonObject = levelJsonObject;
		
        files = levelJsonObject.files;
        foreach (KeyValuePair<string, FileObject> item in files)
        {
            // The id is the text after the last '/'. For example, "images/bg/sky.png" becomes
            // "sky.png". With no slash, LastIndexOf gives -1, the start index is 0, and the whole
            // path is used.
            item.Value.id = item.Value.path.Substring(item.Value.path.LastIndexOf(@"/") + 1);
        }
		
        // Layers must exist before skins and cards resolve background ids, and skins before cards.
        // ConstructLevel also snapshots templates, so it runs last.
        ConstructLayers();
        ConstructSkins();
        ConstructTemplates();
        ConstructLevel();
      
        // neededFiles was already set to this same dictionary in ConstructLevel, so both fields
        // point at one object.
        level.files = files;

        return level;
    }

    /// <summary>
    /// Turns each template into groups: one TemplateObject per named set. Each array element of a
    /// set becomes an ObjectWithStates, and each entry of that element becomes a StateResources.
    /// </summary>
    void ConstructTemplates()
    {
        // An empty template dictionary leaves templates empty. Cards then get a null template.
        if (levelJsonObject.templates.Count == 0)
        {
            return;
        }
        List<string> keys = levelJsonObject.templates.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            TemplateJson templateJson = levelJsonObject.templates[keys[i]];
            Template template = new Template()
            {
                name = templateJson.id,
                objectsGroup = new List<TemplateObject>()
            };

            foreach (var item in templateJson.sets)
            {
                TemplateObject templateObject = new TemplateObject {name = item.Key, objects = new List<ObjectWithStates>()};
                for (int j = 0; j < item.Value.Length; j++)
                {
                    var itemObject = item.Value[j];
                    // Objects inside a set are named by their array index, so the first is "0",
                    // the second "1", and so on.
                    ObjectWithStates objects = new ObjectWithStates {name = j.ToString(), states = new StateResources[itemObject.Count]};
                    
                    for (int k = 0; k < itemObject.Count; k++)
                    {
                        // Key and value are paired by the same position k in the two lists built
                        // from the element's Keys and Values.
                        StateResources state = new StateResources()
                        {
                            name = itemObject.Keys.ToList()[k],
                            animation = itemObject.Values.ToList()[k].animation,
                            sound = itemObject.Values.ToList()[k].sound
                        };
                        objects.states[k] = state;
                    }
                    templateObject.objects.Add(objects);
                }
                template.objectsGroup.Add(templateObject);
            }
            // Keyed by the template's own id, not the key it had in the JSON dictionary. Two
            // templates with the same id make Add throw.
            templates.Add(template.name, template);
        }
    }
    
    /// <summary>
    /// Builds one Layer per JSON layer and flattens its background and foreground images into a
    /// single staticObjects list.
    /// </summary>
    void ConstructLayers()
    {
        for (int i = 0; i < levelJsonObject.layers.Values.ToList().Count; i++)
        {
            Layer layer = new Layer();
            LayersObject layersJson = levelJsonObject.layers.Values.ToList()[i];
            layer.id = layersJson.id;
            layer.timestamp = layersJson.modified;
            layer.type = layersJson.type;
            layer.staticObjects = new List<StaticObject>();
            foreach (LayersObjectBackground item in layersJson.background)
            {
                StaticObject staticObject = new StaticObject();
                var background = item;
                staticObject.fileId = background.file.id;
                staticObject.label = background.file.label;
                // Backgrounds are shifted by +1000 on z and foregrounds by -1000, keeping the two
                // groups on opposite sides of z = 0 while posz stays between -1000 and 1000. For
                // example, posz 5 gives 1005 as background and -995 as foreground.
                staticObject.position = new Vector3(background.posx, background.posy,
                    1000f + background.posz);
                staticObject.orderLayer = "Background";
                layer.staticObjects.Add(staticObject);
            }

            foreach (LayersObjectBackground item in layersJson.foreground)
            {
                StaticObject staticObject = new StaticObject();
                var background = item;
                staticObject.fileId = background.file.id;
                staticObject.label = background.file.label;
                staticObject.position = new Vector3(background.posx, background.posy, -1000f + background.posz);
                staticObject.orderLayer = "Foreground";
                layer.staticObjects.Add(staticObject);
            }
            // Stored under layer.id, which is the key skins and cards later use to look it up.
            gameLayers.Add(layer.id,layer);
        }
    }
    /// <summary>
    /// Requires ConstructLayers to have run: gameLayers[skinsObject.background] throws if the
    /// background layer id is unknown.
    /// </summary>
    void ConstructSkins()
    {         
        foreach (SkinsObject item in levelJsonObject.skins)
        {
            SkinsObject skinsObject = item;
            Skin skin = new Skin
            {
                id = item.id,
                timestamp = item.modified,
                engineType = bindingEngines.ContainsKey(item.engineId) ? bindingEngines[item.engineId] : EngineType.Engine,
                backgroundLayer = gameLayers[skinsObject.background],
                zones = new List<Zone>()
            };

            for (int i = 0; i < item.zones.Values.ToList().Count; i++)
            {
                Zone zone = new Zone();
                SkinsObjectZones skinZone = item.zones.Values.ToList()[i];
                // The zone id is the dictionary key at the same index as its value. The frame's
                // four numbers go to Rect as x, y, width and height.
                zone.id = item.zones.Keys.ToList()[i];
                zone.frame = new Rect(skinZone.frame[0], skinZone.frame[1], skinZone.frame[2], skinZone.frame[3]);
                zone.placementType = skinZone.placementType;
                skin.zones.Add(zone);
            }

            skin.set = new Set();
            // The drag, tap and drop builders fill skin.set. They resolve zone ids against the
            // zones added just above, so zones must be built first.
            ConstructDradObjects(item,skin);
            ConstructTapObject(item,skin);
            ConstructDropZones(item,skin);
            
            skins.Add(skin.id,skin);
        }
    }
    
    /// <summary>
    /// Builds the Level header and then one Card per id in level.cards, in that listed order. Each
    /// card id must exist in the top-level cards dictionary.
    /// </summary>
    void ConstructLevel()
    {
        level = new Level
        {
            id = levelJsonObject.level.id,
            backgroundSoundIds = levelJsonObject.level.backgroundSounds,
            iconId = levelJsonObject.level.icon.id,
            cards = new List<Card>(),
            timestamp = levelJsonObject.level.modified,
            templates = templates.Values.ToList(),
            neededFiles = files
        };

        foreach (var cardId in levelJsonObject.level.cards)
        {
            Card card = new Card();
            CardsObject cardsObject = levelJsonObject.cards[cardId];
            card.id = cardsObject.id;
            card.timestamp = cardsObject.modified;
            card.isAutoStartTutorial = cardsObject.tutorialAutoStart;
            card.tutorialLogic = cardsObject.tutorial;
            card.questionMainText = cardsObject.questionMainText;
            card.questionSoundId = cardsObject.questionMainVoice;
            card.isAutoNext = cardsObject.autoNext;
            card.isAutoStartTutorial = cardsObject.tutorialAutoStart;
            card.failsCountToAutoReload = cardsObject.failsToAutoReload;
            card.cardObjects = new List<Entity>();
            card.skin = skins[cardsObject.skinId];
            // Templates are keyed by template id, yet the lookup uses the card's skinId. A card
            // therefore gets a template only when a template shares its skin's id.
            card.template = templates.ContainsKey(cardsObject.skinId) ? templates[cardsObject.skinId] : null;
            // Only an empty string means "no custom layer". Any other value must be a layer id
            // present in gameLayers.
            card.customLayer = (cardsObject.background != string.Empty) ? gameLayers[cardsObject.background] : null;
            card.algorithm = cardsObject.successAlgorithm;
            card.successAlgorithmScript = cardsObject.successAlgorithmScript;
            card.scenarios = cardsObject.scenarios;
            card.isContinuousCard = cardsObject.continuous;

            for (int i = 0; i < cardsObject.entities.Count; i++)
            {
                Entity entity = new Entity();
                CardsObjectEntities entityJson = cardsObject.entities[i];
                entity.id = entityJson.id;
                entity.position = new Vector3(entityJson.posx, entityJson.posy, entityJson.posz);
                entity.tags = entityJson.tags;
                // The tag list from the JSON is extended in place with "#" plus the entity id. For
                // example, id "a1" adds "#a1", so the entity can be selected by tag like any
                // other.
                entity.tags.Add("#"+entity.id);
                entity.value = entityJson.value;
                entity.mediaId = entityJson.media == null ? string.Empty : entityJson.media.id;
                entity.text = entityJson.text;
                entity.scenarios = entityJson.scenarios;
                // order records the entity's position in the card's entity list, starting at 0.
                entity.order = (uint)i;
               
                entity.maxObjects = entityJson.maxObjects;

                // A JSON value of 0 is read as "no limit" and stored as int.MaxValue.
                if (entity.maxObjects == 0)
                {
                    entity.maxObjects = int.MaxValue;
                }
                
                // Search order is interactiveObjects, then drag objects, drop zones and tap
                // objects. If set ids repeat, Find returns the first match in that order. The
                // combined list is rebuilt for every entity.
                List<InteractiveObject> allInteractiveObjects = card.skin.set.interactiveObjects.ToList();
                allInteractiveObjects.AddRange(card.skin.set.dragObjects.Cast<InteractiveObject>());
                allInteractiveObjects.AddRange(card.skin.set.dropZones.Cast<InteractiveObject>());
                allInteractiveObjects.AddRange(card.skin.set.tapObjects.Cast<InteractiveObject>());

                entity.interactiveObject = allInteractiveObjects.Find(s => s.id == entityJson.setId).Copy();
                
                // Adds a type tag for drag, tap or drop-zone objects. An object of any other type
                // gets no type tag.
                if(entity.interactiveObject is DragObject)
                {
                    entity.tags.Add("drag_objects");                     
                }
                else if(entity.interactiveObject is TapObject)
                {
                    entity.tags.Add("tap_objects");
                }
                else if(entity.interactiveObject is DropZoneObject)
                {
                    entity.tags.Add("drop_zones");
                }
                card.cardObjects.Add(entity);
            }
            level.cards.Add(card);
        }
    }

    /// <summary>
    /// Keys and values of drag_objects are paired by index i. A startZone of "0" means no start
    /// zone; any other id that matches no zone also leaves startZone null through Find.
    /// </summary>
    void ConstructDradObjects(SkinsObject skinJson,Skin skin)
    {
        skin.set.dragObjects = new List<DragObject>();
        for (int i = 0; i < skinJson.sets.drag_objects.Count; i++)
        {
            DragObject dragObject = new DragObject();
            SetsDragObject dragJson = skinJson.sets.drag_objects.Values.ToList()[i];
            dragObject.id = skinJson.sets.drag_objects.Keys.ToList()[i];
            dragObject.name = dragJson.name;
            dragObject.startZone = dragJson.properties.startZone == "0" ? null : skin.zones.Find(z => z.id == dragJson.properties.startZone);
            dragObject.returnMode = bindingReturnMode[dragJson.properties.returnMode];
            dragObject.dropBehavior = bindingDropBehavior[dragJson.properties.dropBehavior];
            
            AddMovementSettings(skin, dragJson.properties, dragObject);
            AddBaseMedia(dragJson, dragObject);

            skin.set.dragObjects.Add(dragObject);
        }
    }
    
    /// <summary>
    /// Unlike drag objects, the start zone is kept as the raw id string, not resolved to a Zone.
    /// Unknown tap action strings throw in the bindingActionTypes lookup.
    /// </summary>
    void ConstructTapObject(SkinsObject skinJson,Skin skin)
    {
        skin.set.tapObjects = new List<TapObject>();
        for (int i = 0; i < skinJson.sets.tap_objects.Count; i++)
        {
            TapObject tapObject = new TapObject();
            SetTapObjects tapJson = skinJson.sets.tap_objects.Values.ToList()[i];
            tapObject.id = skinJson.sets.tap_objects.Keys.ToList()[i];
            tapObject.name = tapJson.name;
            tapObject.startZoneId = tapJson.properties.startZone;
            tapObject.actionOnTouchBegin = tapJson.properties.actionOnTouchBegin;
            tapObject.onRightTapAction = bindingActionTypes[tapJson.properties.onRightTapAction];
            tapObject.onWrongTapAction = bindingActionTypes[tapJson.properties.onWrongTapAction];
            tapObject.tapEnabled = tapJson.properties.tapEnabled;
            
            AddMovementSettings(skin, tapJson.properties, tapObject);
            AddBaseMedia(tapJson, tapObject);
            
            skin.set.tapObjects.Add(tapObject);
        }
    }
    
    /// <summary>
    /// Builds drop zones from drop_zones, pairing keys and values by index like the other set
    /// builders.
    /// </summary>
    void ConstructDropZones(SkinsObject skinJson,Skin skin)
    {
        skin.set.dropZones = new List<DropZoneObject>();
        for (int i = 0; i < skinJson.sets.drop_zones.Count; i++)
        {
            DropZoneObject dropZoneObject = new DropZoneObject();
            SetsDropZone dropZoneJson = skinJson.sets.drop_zones.Values.ToList()[i];
            dropZoneObject.id = skinJson.sets.drop_zones.Keys.ToList()[i];
            dropZoneObject.name = dropZoneJson.name;
            dropZoneObject.droptags = dropZoneJson.properties.droptags;

            // When no zone has the given id, the zone field is left at its default instead of
            // being assigned.
            if (skin.zones.Find(z => z.id == dropZoneJson.properties.zone) != null)
            {
                dropZoneObject.zone = skin.zones.Find(z => z.id == dropZoneJson.properties.zone);
            }
            
            AddBaseMedia(dropZoneJson, dropZoneObject);

            skin.set.dropZones.Add(dropZoneObject);
        }
    }
    
    /// <summary>
    /// With no movementType, the object gets NoMovement and speeds stay at their defaults.
    /// Otherwise movementSpeed[0] and [1] become min and max speed.
    /// </summary>
    void AddMovementSettings(Skin skin,MovementProperties movementProperties, InteractiveObject interactiveObject)
    {
        interactiveObject.movementSettings = new MovementSettings();

        if (string.IsNullOrEmpty(movementProperties.movementType))
        {
            interactiveObject.movementSettings.movementType = MovementType.NoMovement;
        }
        else
        {
            // Parsing with the invariant culture reads "1.5" as 1.5 whatever the device locale.
            // For example, ["0.5","2"] gives minSpeed 0.5 and maxSpeed 2.
            interactiveObject.movementSettings.minSpeed = float.Parse(movementProperties.movementSpeed[0], CultureInfo.InvariantCulture);
            interactiveObject.movementSettings.maxSpeed = float.Parse(movementProperties.movementSpeed[1], CultureInfo.InvariantCulture);
            interactiveObject.movementSettings.movementType = bindingMovementType[movementProperties.movementType];
            interactiveObject.movementSettings.movementZone = skin.zones.Find(z => z.id == movementProperties.movementZone);
        }
    }

    /// <summary>
    /// Each dictionary entry's key becomes the trigger action. For animations, only the first
    /// resource in each entry's list is used, supplying both label and id. Sound and particle
    /// entries give their value as the resource id, with an empty label.
    /// </summary>
    void AddBaseMedia<T>(SkinsObjectSetsBase<T> baseMedia,InteractiveObject interactiveObject)where T:MovementProperties
    {
        interactiveObject.animations = new List<MediaObject>();
        
        foreach (var item in baseMedia.animations.Select(item => new MediaObject 
                     {triggerAction = item.Key, resourceLabel = item.Value[0].label, resourceId = item.Value[0].id}))
        {
            interactiveObject.animations.Add(item);
        }
        
        
        interactiveObject.sounds = new List<MediaObject>();
        foreach (var item in baseMedia.sounds.Select(item => new MediaObject
                     {triggerAction = item.Key, resourceLabel = string.Empty, resourceId = item.Value}))
        {
            interactiveObject.sounds.Add(item);
        }
        
        interactiveObject.particles = new List<MediaObject>();
        foreach (var item in baseMedia.particles.Select(item =>new MediaObject
                     {triggerAction = item.Key, resourceLabel = string.Empty, resourceId = item.Value}))
        {
            interactiveObject.particles.Add(item);
        }
    }

    #region IDisposable implementation

    /// <summary>
    /// Releases only the reference to the source JSON object. The built level and the dictionaries
    /// stay in place.
    /// </summary>
    public void Dispose()
    {
        levelJsonObject = null;
    }

    #endregion
}
