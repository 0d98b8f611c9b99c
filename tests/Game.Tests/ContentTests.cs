using System;
using System.IO;
using Braredex.AppServer;
using UnityEngine;
using Velnezo.GoogleCloudMessage;
using Xunit;

// Background content download, server messages, deep links and push. The server stand-in's own content
// (stubs/Server/content) is newer than the offline course: course and chapter version 2 with a fourth level "104",
// and a regular dispatch whose message links to "app://level?focus=103&unlock=1".
public class ContentTests
{
	public class Runs
	{
		public string Data, First, Second;
	}

	// An offline install; a launch with the server (the updates arrive); level 101's file is lost; a second launch
	// with the server: the message is shown, OK is tapped (the map focuses on level 103), then level 101 is clicked.
	public static readonly Lazy<Runs> Server = new Lazy<Runs>(() =>
	{
		Runs runs = new Runs { Data = PlayerRun.NewDataFolder() };
		PlayerRun.Run("frames 60\n", data: runs.Data);
		runs.First = PlayerRun.Run("frames 300\n", data: runs.Data, extraArgs: "--server");
		File.Delete(Path.Combine(runs.Data, "Data", "jsons", "level_101.json"));
		runs.Second = PlayerRun.Run("frames 300\ndump\ntap 640 210\nframes 30\ndump\nclick Course tens-ones-en/chapter_1/level_101\nframes 100\ndump\n",
			data: runs.Data, extraArgs: "--server");
		return runs;
	});

	[Fact]
	public void NewerServerContentIsDownloadedAndAMissingLevelBecomesPlayable()
	{
		Runs runs = Server.Value;

		foreach (string request in new[] { "GET /jsons/course_en.json", "GET /jsons/chapter_1.json", "GET /jsons/level_104.json", "GET /levels/ball_red.swf" })
			Assert.Contains("[Server] " + request, runs.First);
		Assert.True(File.Exists(Path.Combine(runs.Data, "Data", "jsons", "level_104.json")));
		// The course is now current: only the missing level is fetched, and it opens from the map.
		Assert.DoesNotContain("GET /jsons/course_en.json", runs.Second);
		Assert.Contains("[Server] GET /jsons/level_101.json", runs.Second);
		Assert.Contains("Flurry: start Level {courseId=tens-ones-en, id=101,", runs.Second);
		Assert.Contains("\nLevelLogic [", runs.Second);
	}

	// A push carrying app://updatepurchases (--push) is followed at map start: the record is fetched, stored and refused by the cipher.
	[Fact]
	public void PushLinkIsFollowedAtMapStartAndFetchesThePurchaseRecord()
	{
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 60\n", data: data);
		string log = PlayerRun.Run("frames 120\n", data: data, extraArgs: "--server --push app://updatepurchases");

		Assert.Contains("[Server] GET /purchases/", log);
		Assert.Contains("[Error] System.NotSupportedException: The purchase record cipher is not available.", log);
		Assert.True(File.Exists(Path.Combine(data, "Data", "jsons", "paywall.json")));

		// Offline, a push asking for the last open level of a chapter named by its id opens that level.
		data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 60\n", data: data);
		log = PlayerRun.Run("frames 120\n", data: data, extraArgs: "--push app://level?open=_last&chapter=1");
		Assert.Contains("Flurry: start Level {courseId=tens-ones-en, id=101,", log);
	}

	// Online, World of Cats launches the updater and opens its chapter only on CourceIsReady (its server course is newer than the offline one).
	[Fact]
	public void WorldOfCatsOpensItsChapterWhenTheCourseTransactionCompletes()
	{
		string log = PlayerRun.Run("frames 300\ndump\n", "StandAloneWorldOfCats", extraArgs: "--server");

		Assert.Contains("[Server] GET /jsons/course_woc.json", log);
		Assert.Contains("\nChapter1 [", log);
	}

	[Fact]
	public void ServerMessageIsShownAtMapStartAndItsLinkUnlocksTheNewLevel()
	{
		Runs runs = Server.Value;

		Assert.Contains("    SimpleAlert [RectTransform, SimpleAlert, Image]\n      captionLocalizedText [RectTransform, Text, LocalizedText] \"New level 104 is here!\"", runs.Second);
		Assert.Contains("    SimpleAlert (inactive)", runs.Second);
		Assert.Contains("SwipeCamera, TweenUtils] at (1200.0, 0.0, -10.0)", runs.Second);
		string prefs = File.ReadAllText(Path.Combine(runs.Data, "PlayerPrefs.json"));
		Assert.Contains("104\\u0022,\\u0022stars\\u0022:0,\\u0022type\\u0022:0}", prefs);
		Assert.Contains("\"showMessages\":\"s:[\\u00221\\u0022]\"", prefs);
	}
}

[Collection("Engine")]
public class LinkAndPushTests
{
	private static void InitEngine()
	{
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Host.Runner.FindRoot());
	}

	[Fact]
	public void LinkFormsAreReadAndAWrongLinkGivesNoRequest()
	{
		InitEngine();

		AppServerRequest level = AppServer.GetRequest("~a://l?o=_l");
		Assert.Equal(LinkType.Level, level.type);
		Assert.Equal("_last", level.parametrs["open"]);
		Assert.False(level.isSecured);
		Assert.True(AppServer.GetRequest("apps://settings").isSecured);
		AppServerRequest web = AppServer.GetRequest("http://127.0.0.1/help");
		Assert.Equal(LinkOpenType.InternalBrowser, web.openType);
		Assert.True(web.isSecured);
		Assert.Equal("http://127.0.0.1/help", web.parametrs["link"]);
		Assert.Null(AppServer.GetRequest("app://chapter"));
		Assert.Null(AppServer.GetRequest("app://characterpicker"));
	}

	[Fact]
	public void LastPushWithAUrlIsQueuedForTheMapAndCleared()
	{
		InitEngine();
		PlayerPrefs.SetString(GoogleCloudWrapper.PUSH_REGISTRATION_KEY, "token");
		GoogleCloudMessageService.LastMessage = "Bundle[{data={\"url\":\"~a://s\"}, from=1}]";

		GoogleCloudWrapper.Instance.RegisterAndCheckForNotifications();
		EngineHost.Frames(2);

		Assert.Null(GoogleCloudMessageService.LastMessage);
		Assert.True(GoogleCloudWrapper.Instance.IsLinkExist());
		Assert.Equal(LinkType.Settings, AppServer.GetRequest(GoogleCloudWrapper.Instance.GetLink()).type);

		// Data with both keys: its comma stays inside the data, so the id and the link are both kept.
		GoogleCloudMessageService.LastMessage = "Bundle[{data={\"messageId\":\"7\",\"url\":\"~a://s\"}, from=1}]";
		GoogleCloudWrapper.Instance.RegisterAndCheckForNotifications();
		EngineHost.Frames(2);
		Assert.Null(GoogleCloudMessageService.LastMessage);
		Assert.True(GoogleCloudWrapper.Instance.IsStartFromPush(out string messageId));
		Assert.Equal("7", messageId);
		Assert.Equal(LinkType.Settings, AppServer.GetRequest(GoogleCloudWrapper.Instance.GetLink()).type);
	}
}
