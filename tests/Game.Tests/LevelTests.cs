/*
 * Exercises levels of the sample course in two ways. OpenLevel starts the engine in-process with a
 * fresh temporary data folder, copies the offline data into storage, parses the course and then
 * its chapter, sets the level to open and loads the Level scene. Other tests run the Player
 * through PlayerRun and read its log, its dumps and PlayerPrefs.json. LuaTests also uses OpenLevel
 * for level 103.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class LevelTests
{
	// Opens a level of the sample course in-process: the offline data copied into the data folder,
	// its course and chapter parsed, the player's last level set and the Level scene loaded.
	internal static LevelLogic OpenLevel(string id)
	{
		string root = Host.Runner.FindRoot();
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), root);
		GameModel.SettingsWrapper = new SettingsWrapper();
		GameModel.SettingsWrapper.Init();
		Holder.Create();
		Host.Scenes.RegisterAll();
		string offline = Path.Combine(root, "Assets", "StreamingAssets", "OfflineData");
		foreach (string file in Directory.GetFiles(offline, "*", SearchOption.AllDirectories))
		{
			// The relative path is appended straight to StorageDataPath, so subfolders such as
			// jsons keep their place under it.
			string target = PathUtils.StorageDataPath + Path.GetRelativePath(offline, file);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target, true);
		}
		// Clears the shared map's course first, so only the offline course parsed next is present.
		// The chapter is parsed after its course.
		GameModel.Map.course = null;
		GameModel.Map.ParceCourse(JsonConvert.DeserializeObject<CourseJsonObject>(File.ReadAllText(PathUtils.StorageJsonPath + "course_en.json")));
		GameModel.Map.ParceChapter(JsonConvert.DeserializeObject<ChapterJsonObject>(File.ReadAllText(PathUtils.StorageJsonPath + "chapter_1.json")));
		GameModel.Player.LastLevelPlayedId = id;
		SceneManager.LoadScene("Level");
		// Allows 30 frames for the scene to load, so LevelLogic.Instance is set when it is
		// returned.
		EngineHost.Frames(30);
		return LevelLogic.Instance;
	}

	[Fact]
	public void DragCardReturnsAWrongDropAndSucceedsOnTheRightOne()
	{
		LevelLogic level = OpenLevel("102");
		Transform red = GameObject.Find("red_red").transform, blue = GameObject.Find("blue_blue").transform;

		// The blue ball dropped on the basket point is the wrong answer: it goes back to (-100,
		// 200, 2) and the card keeps playing.
		EngineHost.Drag(580, 520, 840, 240);
		EngineHost.Frames(20);
		Assert.True(Vector3.Distance(new Vector3(-100, 200, 2), blue.localPosition) < 0.01f);
		Assert.Equal(LevelState.CardPlaying, level.LevelState);

		// Red on the same point succeeds. With one wrong drop made first, the points come to 7,
		// and 7 / 10 gives the 0.7 checked below.
		EngineHost.Drag(380, 520, 840, 240);
		EngineHost.Frames(20);
		Assert.True(Vector3.Distance(new Vector3(160, -80, 2), red.localPosition) < 0.01f);
		Assert.Equal(LevelState.CardChanging, level.LevelState);
		EngineHost.Frames(130);
		Assert.Equal(LevelState.FinalScreen, level.LevelState);
		Assert.Equal(0.7f, level.CalculatePointsForLevel() / 10f, 3);
	}

	[Fact]
	public void FirstLaunchTapCardFinishesTheLevelAndTheMapOpensTheNext()
	{
		string data = PlayerRun.NewDataFolder();
		string log = PlayerRun.Run("frames 200\ntap 800 360\nframes 10\ntap 480 360\nframes 400\n"
			+ "click Course tens-ones-en/chapter_1/level_102\nframes 200\ndump\n", data: data);

		// One wrong tap (3 of 10 points off) before the right one: 0.7, one star; 102 unlocked.
		Assert.Contains("end Card {courseId=tens-ones-en, levelId=101, id=c101, exitFlag=done, success=True", log);
		Assert.Contains("end Level {courseId=tens-ones-en, id=101, stars=1,", log);
		// playerData is itself a JSON string inside PlayerPrefs.json, so it is read as text and
		// searched.
		string progress = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")))["playerData"];
		Assert.Contains("{\"levelId\":\"101\",\"stars\":1,\"type\":2},{\"levelId\":\"102\",\"stars\":0,\"type\":0}", progress);
		Assert.Contains("\nCard_c102 [", log);
	}

	[Fact]
	public void LockedLevelShowsItsAlert()
	{
		string data = PlayerRun.NewDataFolder();
		// The first launch plays no level, so 102 stays locked when the second launch clicks it.
		PlayerRun.Run("frames 200\n", data: data);
		string log = PlayerRun.Run("frames 300\nclick Course tens-ones-en/chapter_1/level_102\nframes 30\ndump\n", data: data);

		Assert.Contains("\n    SimpleAlert [", log);
		// With no LevelLogic in the dump, the level scene did not open.
		Assert.DoesNotContain("LevelLogic [", log);
	}

	[Fact]
	public void WrongTapsReloadTheCard()
	{
		LevelLogic level = OpenLevel("101");
		// The card object is kept so the test can tell the reloaded card from this one.
		GameObject card = GameObject.Find("Card_c101");

		// The first wrong tap leaves the card playing. The second sends it to CardChanging, and
		// after 130 frames a new Card_c101 replaces the destroyed one.
		EngineHost.Tap(800, 360);
		EngineHost.Frames(5);
		Assert.Equal(LevelState.CardPlaying, level.LevelState);
		EngineHost.Tap(800, 360);
		EngineHost.Frames(5);
		Assert.Equal(LevelState.CardChanging, level.LevelState);
		EngineHost.Frames(130);

		Assert.False(card);
		Assert.NotNull(GameObject.Find("Card_c101"));
		Assert.Equal(LevelState.CardPlaying, level.LevelState);
	}

	[Fact]
	public void LevelFilesAreNamedByTheLastPartOfTheirPaths()
	{
		string json = File.ReadAllText(Path.Combine(Host.Runner.FindRoot(), "Assets", "StreamingAssets", "OfflineData", "jsons", "level_103.json"));
		// The file path is rewritten without its folder, so both path forms are checked. The id is
		// the part after the last slash, or the whole path when there is no slash.
		LevelJsonObject levelJson = JsonConvert.DeserializeObject<LevelJsonObject>(json.Replace("\"levels/lua103\"", "\"lua103\""));

		Level level = new LevelJsonConverter().LevelParsingJson(levelJson);

		Assert.Equal("ball_red", level.files["ball_red"].id);
		Assert.Equal("lua103", level.files["lua103"].id);
	}
}
