/*
 * Plain data classes that Newtonsoft.Json fills from server JSON; the only logic is in
 * BaseObjectInfo's two computed properties. A dispatch payload carries host strings, report
 * settings, server messages and a course header. Course, chapter and level payloads each extend
 * JsonWithFiles, so every one of them carries a files map next to its content. A course lists
 * chapters, a chapter keys its level headers by string, and a level payload bundles the level with
 * its cards, skins, layers and templates.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;


/// <summary>
/// Extra string settings for draggable sets, added to whatever MovementProperties holds; empty
/// strings stand for fields the JSON left out.
/// </summary>
[Serializable]
public class SkinsObjectSetsDragObjectsProperties : MovementProperties {
	public string dropBehavior = string.Empty;
	public string returnMode = string.Empty;
	public string startZone = string.Empty;
}

[Serializable]
public class SkinsObjectSetsTapObjectsProperties : MovementProperties {
	public bool tapEnabled;
	public bool actionOnTouchBegin;
	public string onRightTapAction = string.Empty;
	public string onWrongTapAction = string.Empty;
	public string startZone = string.Empty;
}
[Serializable]
public class SetTapObjects : SkinsObjectSetsBase<SkinsObjectSetsTapObjectsProperties> { }

[Serializable]
public class SetsDragObject : SkinsObjectSetsBase<SkinsObjectSetsDragObjectsProperties> { }

[Serializable]
public class SetsDropZone : SkinsObjectSetsBase<SkinsObjectSetsDropZonesProperties> { }
[Serializable]
public class SetsObjects : SkinsObjectSetsBase<Dictionary<string, object>> { }

/// <summary>
/// Generic wrapper shared by every set kind. T is the typed properties object, or
/// Dictionary&lt;string, object&gt; for SetsObjects, whose values stay untyped primitives or
/// JObject/JArray tokens. The three maps start empty, so a set with no animations, sounds or
/// particles can be enumerated without null checks.
/// </summary>
[Serializable]
public class SkinsObjectSetsBase<T> {
	public string name;
	public T properties;
	public Dictionary<string, List<BaseMediaObject>> animations = new Dictionary<string, List<BaseMediaObject>>();
	public Dictionary<string, string> sounds = new Dictionary<string, string>();
	public Dictionary<string, string> particles = new Dictionary<string, string>();
}

[Serializable]
public class CardsObjectSuccessAlgorithm {
	public string filters = string.Empty;
	public string answer = string.Empty;
	public string action = string.Empty;

	public CardsObjectSuccessAlgorithmPointBalance pointBalance = new CardsObjectSuccessAlgorithmPointBalance();
}
[Serializable]
public class SkinsObject {
	public uint modified;
	
	public string id = string.Empty;
	public string engineId = string.Empty;
	public string background = string.Empty;
	public Dictionary<string, SkinsObjectZones> zones = new Dictionary<string, SkinsObjectZones>();
	public SkinsObjectSets sets = new SkinsObjectSets();
}

/// <summary>
/// One level download. The card ids in level.cards are plain strings and cards is a string-keyed
/// map. skins is a list rather than a map, so finding a skin by id means scanning it for a matching
/// SkinsObject.id.
/// </summary>
[Serializable]
public class LevelJsonObject : JsonWithFiles {
	public LevelObject level = new LevelObject();
	public Dictionary<string, CardsObject> cards = new Dictionary<string, CardsObject>();
	public List<SkinsObject> skins = new List<SkinsObject>();
	public Dictionary<string, LayersObject> layers = new Dictionary<string, LayersObject>();
	public Dictionary<string, TemplateJson> templates = new Dictionary<string, TemplateJson>();
}

[Serializable]
public class TemplateJson {
	public string id;
	/// <summary>
	/// Each set name maps to an array. Each array element maps a string key to a sound name and an
	/// animation id/label pair. sound has no default and stays null when absent.
	/// </summary>
	public Dictionary<string, Dictionary<string, StateResourcesJson>[]> sets = new Dictionary<string, Dictionary<string, StateResourcesJson>[]>();
}

[Serializable]
public class StateResourcesJson {
	public string sound;
	public AnimationObject animation = new AnimationObject();
}

[Serializable]
public class AnimationObject {
	public string id;
	public string label;
}

/// <summary>
/// Base for the course, chapter and level payloads. files starts empty, so a payload without a
/// files section yields an empty map, not null.
/// </summary>
[Serializable]
public class JsonWithFiles : Json {
	public Dictionary<string, FileObject> files = new Dictionary<string, FileObject>();
}


[Serializable]
public class CardsObject {
	public uint modified;
	
	public string id = string.Empty;
	public string skinId = string.Empty;
	public bool autoNext;
	public int failsToAutoReload;
	public bool tutorialAutoStart;
	public bool continuous;
	public string questionMainText = string.Empty;
	public string questionMainVoice = string.Empty;
	public string tutorial = string.Empty;
	public string background = string.Empty;
	public List<ScenariosObject> scenarios = new List<ScenariosObject>();
	public CardsObjectSuccessAlgorithm successAlgorithm = new CardsObjectSuccessAlgorithm();
	public string successAlgorithmScript = string.Empty;
	public List<CardsObjectEntities> entities = new List<CardsObjectEntities>();
}


public class Screens {
	public List<TutorialScreen> screens = new List<TutorialScreen>();
}
public class TutorialScreen {
	public float duration;
	public string text = string.Empty;
	public string sound = string.Empty;
	public string type = string.Empty;
}
[Serializable]
public class SkinsObjectZones {
	public string placementType = string.Empty;
	public List<int> frame= new List<int>();
}

[Serializable]
public class LevelObject {
	public uint modified;
	
	public string id = string.Empty;
	public string cardOrder = string.Empty;
	public Icon icon = new Icon();
	public List<string> backgroundSounds = new List<string>();
	public List<string> cards = new List<string>();
}

[Serializable]
public class CourseJsonObject : JsonWithFiles {
	public CourseObject course = new CourseObject();
}
/// <summary>
/// textDuration stays -1 when the JSON omits it, which keeps an explicit 0 distinguishable from no
/// value.
/// </summary>
[Serializable]
public class CourseAssistantEvent {
	public string sound = string.Empty;
	public string text = string.Empty;
	public float textDuration = -1;
}
[Serializable]
public class CourseJsonAssitant {
	public Dictionary<string, List<CourseAssistantEvent>> events = new Dictionary<string, List<CourseAssistantEvent>>();
}

/// <summary>
/// Inherits filename, id, uri/url and modified from BaseObjectInfo, so a course also serves as a
/// download header. paywalls and paywallVideo have no initializer and stay null when absent, unlike
/// the collections below.
/// </summary>
[Serializable]
public class CourseObject : BaseObjectInfo
{
	public PaywallObject[] paywalls;
	public PaywallVideo paywallVideo;
	
	public CourseJsonAssitant assistant = new CourseJsonAssitant();
	public List<string> backgroundSounds = new List<string>();
	public List<CourseObjectChapters> chapters = new List<CourseObjectChapters>();
	public List<CourseOjectconceptGroups> conceptGroups = new List<CourseOjectconceptGroups>();
	public Dictionary<string, Screens> tutorial = new Dictionary<string, Screens>();
	public Dictionary<string, BaseMediaObject> icons = new Dictionary<string, BaseMediaObject>();
}

[Serializable]
public class PaywallObject : Json
{
	public string id;
	public string[] contentTags;
}
[Serializable]
public class PaywallVideo : Json
{
	public string videoId;
	public string audioId;
}

[Serializable]
public class LayersObject {
	public uint modified;
	public string id = string.Empty;
	public string name = string.Empty;
	public string type = string.Empty;
	public List<LayersObjectBackground> background = new List<LayersObjectBackground>();
	public List<LayersObjectBackground> foreground = new List<LayersObjectBackground>();
}

/// <summary>
/// Carries only a BaseObjectInfo header under the course key, with no course content; the chapter
/// variant below does the same under chapter.
/// </summary>
[Serializable]
public class CourseJsonModifiedInfo : Json {
	public BaseObjectInfo course = new BaseObjectInfo();
}

[Serializable]
public class ChapterJsonModifiedInfo : Json {
	public BaseObjectInfo chapter = new BaseObjectInfo();
}

/// <summary>
/// Header for a downloadable JSON file. The public id and the private _id are separate fields: id
/// is filled from an "id" key, while _id only receives values through uri.
/// </summary>
[Serializable]
public class BaseObjectInfo : Json
{
	public string filename = string.Empty;
	public string id = string.Empty;
	private string _id ;
	
	/// <summary>
	/// uri returns _id when it has text and otherwise falls back to url; for example, an empty uri
	/// with url "a/b" reads as "a/b". NullValueHandling.Ignore skips the setter for a JSON null and
	/// leaves uri out of output when both _id and url are null.
	/// </summary>
	[JsonProperty(PropertyName = "uri", NullValueHandling = NullValueHandling.Ignore)]
	public string uri {
		get { return string.IsNullOrEmpty(_id) ? url : _id; }
		set { _id = value; }
	}
	public string url;
	public uint modified;

	/// <summary>
	/// Any filename other than the literal "__empty.json" counts as downloadable, even an empty
	/// one.
	/// </summary>
	public bool IsDownloadable { get { return filename != "__empty.json"; } }

	/// <summary>
	/// The &amp;&amp; short-circuits, so the sentinel filename is never passed to
	/// Holder.Storage.CheckJsonExists.
	/// </summary>
	public bool HaveJson { get { return IsDownloadable && Holder.Storage.CheckJsonExists(filename); } }
}

/// <summary>
/// These defaults apply whenever the JSON omits a field: reports are generated but not sent, in
/// batches of 100.
/// </summary>
[Serializable]
public class ReportSettings : Json {
	public int logLevel;
	public bool sendReports;
	public bool generateReports = true;
	public int batchSize = 100;

	/// <summary>
	/// Under Newtonsoft's default ObjectCreationHandling.Auto the existing list is reused, so a
	/// blackList read from JSON is appended after "UserAction" rather than replacing it.
	/// </summary>
	public List<string> blackList = new List<string> { "UserAction" };
	public List<string> enabledStatistics = new List<string>();
}

/// <summary>
/// Root of the dispatch response. It holds hosts for files, config, dispatch, reports, dashboard
/// and purchases, A/B values keyed by string, messages, report settings and the current course
/// header. contentTags and unlock are arrays without defaults and stay null when absent.
/// </summary>
[Serializable]
public class DispatchJsonObject : Json {
	public string[] contentTags;
	public uint purchaseModified;
	public string[] unlock;
	
	public string contentVersion = string.Empty;
	public string filesHost = string.Empty;
	public string configHost = string.Empty;
	public string inAppUrl = string.Empty;
	public string startDispatchHost = string.Empty;
	public string regularDispatchHost = string.Empty;
	public string reportHost = string.Empty;
	public string dashboardHost = string.Empty;
	public Dictionary<string, string> abTest = new Dictionary<string, string>();
	public string referralCode = string.Empty;
	public string purchaseHost = string.Empty;

	public ReportSettings reportSettings = new ReportSettings();
	public List<ServerMessage> messages = new List<ServerMessage>();
	public BaseObjectInfo course = new BaseObjectInfo();
}

/// <summary>
/// Every text field defaults to empty, so a message missing any of them reads without null checks;
/// force, modified and expireDate default to false and 0.
/// </summary>
[Serializable]
public class ServerMessage
{
	public bool force;
	public uint modified;
	public uint expireDate;

	public string type = string.Empty;
	public string messageId = string.Empty;
	public string locale = string.Empty;
	public string text = string.Empty;
	public string subText = string.Empty;
	public string link = string.Empty;
	public string image = string.Empty;
	public string number = string.Empty;
	public string prevPurchase = string.Empty;
	public string currPurchase = string.Empty;
	public string prevPrice = string.Empty;
	public string currPrice = string.Empty;
}
[Serializable]
public class ChapterJsonObject : JsonWithFiles {
	public ChapterObject chapter = new ChapterObject();
}

/// <summary>
/// Empty abstract base that only groups the payload types under one common type.
/// </summary>
[Serializable]
public abstract class Json {}

/// <summary>
/// Bundles one level's content with its layers and a string-keyed header map that reuses
/// ChapterObjectLevels.
/// </summary>
[Serializable]
public class LevelsGeneralObject {
	public LevelObject content = new LevelObject();
	public Dictionary<string, LayersObject> layers = new Dictionary<string, LayersObject>();
	public Dictionary<string, ChapterObjectLevels> header = new Dictionary<string, ChapterObjectLevels>();
}

[Serializable]
public class ChapterObjectLevelsWorldSelector {
	public string label = string.Empty;
	public int positionX;
	public int positionY;
	public LevelIcon icon = new LevelIcon();
}
[Serializable]
public class CardsObjectEntities {
	public string id = string.Empty;
	public string setId = string.Empty;
	public string text = string.Empty;
	public List<string> tags = new List<string>();
	public string value = string.Empty;
	public BaseMediaObject media = new BaseMediaObject();
	public List<ScenariosObject> scenarios = new List<ScenariosObject>();
	public int posx;
	public int posy;
	public int posz;
	public int maxObjects;
}

[Serializable]
public class LayersObjectBackground {
	public BaseMediaObject file = new BaseMediaObject();
	public bool gravity;
	public int posx;
	public int posy;
	public int posz;
}

/// <summary>
/// Level header inside a chapter. Because it extends BaseObjectInfo, each level carries its own
/// filename, uri/url and modified value, and IsDownloadable and HaveJson apply per level.
/// </summary>
[Serializable]
public class ChapterObjectLevels : BaseObjectInfo {
	public bool blocker;
	public bool alwaysUnlocked;
	public bool ignoreStatistics;
	public bool continuous;
	public List<int> conceptGroups = new List<int>();
	public ChapterObjectLevelsWorldSelector worldSelector = new ChapterObjectLevelsWorldSelector();
}
[Serializable]
public class ChapterObjectMedia
{
	public bool isForeground;
	public int x;
	public int y;
	public BaseMediaObject idle = new BaseMediaObject();
	public string inAppUrl = string.Empty;
}
/// <summary>
/// The snake_case field names match the JSON keys directly; each map is keyed by string and starts
/// empty.
/// </summary>
[Serializable]
public class SkinsObjectSets
{
	public string name;
	public Dictionary<string, SetsDragObject> drag_objects = new Dictionary<string, SetsDragObject>();
	public Dictionary<string, SetsDropZone> drop_zones = new Dictionary<string, SetsDropZone>();
	public Dictionary<string, SetTapObjects> tap_objects = new Dictionary<string, SetTapObjects>();
	public Dictionary<string, SetsObjects> objects = new Dictionary<string, SetsObjects>();
}
[Serializable]
public class ChapterObject {
	public uint modified;
	
	public string id = string.Empty;
	public List<ChapterObjectMedia> media = new List<ChapterObjectMedia>();
	/// <summary>
	/// Dictionary enumeration order is not guaranteed, so levels gives lookup by key while
	/// levelsOrder is the list that holds a sequence of keys.
	/// </summary>
	public Dictionary <string, ChapterObjectLevels> levels =  new Dictionary <string, ChapterObjectLevels>();
	public List<string> levelsOrder = new List<string>();
	public List<string> backgrounds = new List<string>();
}
