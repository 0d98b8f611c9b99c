/*
 * Tests statistics in two ways. Two of them run the Player and read what it wrote: the
 * first-launch log with its POST line, and the Events folder. The third drives
 * BraredexStatisticsAgent in-process against a recording storage to check when packs are sent and
 * which events are stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Statistics: ReportCenter hands events to its agents; the Braredex agent's storage posts event packs to the report host.
public class StatisticsTests
{
	/// <summary>
	/// Records only the event name "e" of each logged event, with "!" appended when it is a
	/// reporting point, and each name passed to SendEvents; the stack methods do nothing.
	/// </summary>
	private class Storage : IBraredexStatisticsStorage
	{
		public readonly List<string> logged = new List<string>();
		public readonly List<string> sent = new List<string>();
		/// <summary>
		/// Ids follow the log count: after two logged events CurrentEventId is 2 and NextEventId is
		/// 3.
		/// </summary>
		public int CurrentEventId { get { return logged.Count; } }
		public int NextEventId { get { return logged.Count + 1; } }
		public int ReportPackLimit { get; set; }
		public void LogEvent(Dictionary<string, object> statEvent, bool isReportingPoint) { logged.Add(statEvent["e"] + (isReportingPoint ? "!" : "")); }
		public void SendEvents(string reportingPointName) { sent.Add(reportingPointName); }
		public void OpenLevelStack(Dictionary<string, object> statEvent) { }
		public void CloseLevelStack() { }
		public void OpenCardStack(Dictionary<string, object> statEvent) { }
		public void CloseCardStack() { }
	}

	/// <summary>
	/// Fixed common parameters, so the posted events differ only by their kind.
	/// </summary>
	private static Dictionary<StatisticParam, object> Params()
	{
		return new Dictionary<StatisticParam, object>
		{
			{ StatisticParam._Timestamp, 1.0 }, { StatisticParam._Locale, "en" }, { StatisticParam._Network, 2 }, { StatisticParam._AppVersion, "1.0.0" }
		};
	}

	[Fact]
	public void EventPacksOfTheLastLaunchArePostedToTheReportHost()
	{
		ContentTests.Runs runs = ContentTests.Server.Value;
		string prefs = File.ReadAllText(Path.Combine(runs.Data, "PlayerPrefs.json"));
		// The offsets are the lengths of the searched prefixes ("\"deviceId\":\"s:" is 14
		// characters, "\"pushRegistration\":\"s:" is 22), and both values are taken as 32
		// characters long.
		string deviceId = prefs.Substring(prefs.IndexOf("\"deviceId\":\"s:") + 14, 32);
		string pushToken = prefs.Substring(prefs.IndexOf("\"pushRegistration\":\"s:") + 22, 32);

		Assert.Contains("GoogleAnalytics: tracking", runs.First);
		Assert.Contains("Flurry: start WorldMap", runs.First);
		// Takes the POST whose body starts with the "Forced" reporting point, then cuts it at the
		// end of its line.
		string post = runs.First.Substring(runs.First.IndexOf("[Server] POST /user/" + deviceId + " {  \"reportingPoint\": \"Forced\""));
		post = post.Substring(0, post.IndexOf('\n'));
		// The install's session (with its time zone), the profile sent for its push token, the level it opened.
		Assert.Contains("\"p\":{\"sid\":\"1\",\"timeZoneOffset\":", post);
		Assert.Contains("\"p\":{\"sid\":\"1\",\"pushServer\":{\"server\":\"VelneZo\",\"deviceId\":\"" + pushToken + "\"},\"installTimestamp\":", post);
		Assert.Contains("\"e\":\"LevelStartedEvent\",", post);
	}

	// The server asked for errors on the first launch; on the next, the stored purchase record can't be read (LogErrorStatistics).
	[Fact]
	public void AnErrorLoggedAfterTheServerAsksForErrorsIsStoredAsOneLogErrorEvent()
	{
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 200\n", data: data, extraArgs: "--server");
		// The first launch stored the server's request for errors; this overwrites the record so
		// the second launch fails to read it.
		File.WriteAllText(Path.Combine(data, "Data", "jsons", "paywall.json"), "?");
		PlayerRun.Run("frames 60\n", data: data, extraArgs: "--server");

		string events = string.Concat(Directory.GetFiles(Path.Combine(data, "Events")).Select(File.ReadAllText));
		// Single requires exactly one stored copy of the exception across every events file.
		Assert.Single(Regex.Matches(events, "\"name\":\"System.NotSupportedException: The purchase record cipher"));
		Assert.Contains("\"e\":\"Log:Error\",", events);
	}

	[Fact]
	public void PacksAreSentAtReportingPointsOnlyAndBlackListedEventsAreNotStored()
	{
		Storage storage = new Storage();
		BraredexStatisticsAgent agent = new BraredexStatisticsAgent(storage);

		agent.PostTimedEvent(StatisticTimedEvent.Level, StatisticTimedEventState.End, Params());
		// Before any report settings arrive the event is logged but nothing is sent.
		Assert.Empty(storage.sent);
		// Enabling sending is expected to send the held pack at once as "Forced"; the null that
		// follows must leave these settings in place.
		agent.ApplyReportSettings(new ReportSettings { sendReports = true, blackList = new List<string> { "Log:Info" } });
		agent.ApplyReportSettings(null);
		agent.PostInstantEvent(StatisticInstantEvent.LogInfo, Params());
		agent.PostInstantEvent(StatisticInstantEvent.AppMinimize, Params());
		agent.PostTimedEvent(StatisticTimedEvent.Level, StatisticTimedEventState.End, Params());

		Assert.Equal(new[] { "Forced", "Minimize", "LevelEndedEvent" }, storage.sent);
		// "Log:Info" is black-listed, so it is neither logged nor sent, while Minimize and the
		// level end are each logged and sent as reporting points.
		Assert.Equal(new[] { "LevelEndedEvent!", "Minimize!", "LevelEndedEvent!" }, storage.logged);
	}
}
