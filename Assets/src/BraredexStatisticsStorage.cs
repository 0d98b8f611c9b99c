/*
 * Buffers statistics events in memory, writes them in packs as numbered JSON files under
 * PathUtils.StorageEventsPath, and uploads those files one at a time to a report host. A helper
 * keeps the event id counter, the index of the file being written, the index of the last file sent
 * and the attempt count for the pending file in PlayerPrefs, so the numbering survives restarts.
 * On Awake the component reloads the file still being written, turns any level or card "started"
 * event that was never closed into a forced end event, and then closes the current pack. Files
 * whose index lies after the last sent one and before the write index are pending; a successful
 * upload deletes the file, advances the sent index and chains to the next file. A dummy
 * implementation logs each event and ignores sending and stacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class BraredexStatisticsStorage : MonoBehaviour, IBraredexStatisticsStorage {
	const int DefaultReportPackLimit = 50;

	private bool debugLogging = false;

	/// <summary>
	/// Keeps two uploads from running at once; it is set before the request and cleared once the
	/// request returns, whatever the outcome.
	/// </summary>
	private bool reportIsSending = false;

	/// <summary>
	/// In-memory tail of the open pack; after Load it mirrors the file at WriteEventsFileIndex,
	/// which Save rewrites from this list.
	/// </summary>
	private List<Dictionary<string, object>> events = new List<Dictionary<string, object>>();
	private BraredexStatisticsStorageHelper storageHelper;

	private int reportPackLimit = DefaultReportPackLimit;

	BraredexStatisticsStorage()
	{
	}

	/// <summary>
	/// Order matters: Load must restore the open pack before CloseStackEvents logs forced end
	/// events, because LogEvent calls Save, which rewrites the file at the write index from this
	/// list; the final Save(true) closes that pack so it becomes eligible for sending.
	/// </summary>
	void Awake()
	{
		this.storageHelper = new BraredexStatisticsStorageHelper();

		if (this.debugLogging)
		{
			Debug.LogWarning(string.Format("storageHelper.CurrentEventId = {0}", storageHelper.CurrentEventId));
			Debug.LogWarning(string.Format("storageHelper.WriteEventsFileIndex = {0}", storageHelper.WriteEventsFileIndex));
			Debug.LogWarning(string.Format("storageHelper.LastSendedEventsFileIndex = {0}", storageHelper.LastSendedEventsFileIndex));
			Debug.LogWarning(string.Format("storageHelper.CurrentFileAttemptsCount = {0}", storageHelper.CurrentFileAttemptsCount));
		}

		this.Load();

		this.CloseStackEvents();
		this.Save(true);
	}

	public int CurrentEventId { get {
		return storageHelper.CurrentEventId;
	} }

	public int NextEventId { get {
		return storageHelper.NextEventId;
	} }

	public int ReportPackLimit {
		get {
			return this.reportPackLimit;
		}
		// Zero or negative values are ignored and the previous limit is kept.
		set {
			if (value > 0)
			{
				this.reportPackLimit = value;
			}
		}
	}

	/// <summary>
	/// The event id is incremented and persisted before the event is added, and the open pack file
	/// is rewritten at once; passing isReportingPoint as true closes the pack so the next send can
	/// pick it up.
	/// </summary>
	public void LogEvent(Dictionary<string, object> statEvent, bool isReportingPoint)
	{
		if (this.debugLogging)
		{
			Debug.LogWarning(string.Format("Log Event: {0}", statEvent.RecursiveString("\t")));
		}

		storageHelper.IncrementEventId();
		this.events.Add(statEvent);
		this.Save(isReportingPoint);
	}

	/// <summary>
	/// Returns immediately; if an upload is already running or the internet cannot be used, the
	/// coroutine ends without effect.
	/// </summary>
	public void SendEvents(string reportingPointName)
	{
		this.StartCoroutine(this.SendReport_cor(reportingPointName));
	}

	/// <summary>
	/// Returns the raw JSON array text of one pack file; a missing file yields "[]", so an empty
	/// events array is still sent and counted as an attempt. Other exceptions are logged and
	/// rethrown.
	/// </summary>
	private string EventsForReport(int packFileIndex)
	{
		try
		{
			string filePath = string.Concat(PathUtils.StorageEventsPath, "events", packFileIndex);
			FileInfo file = new FileInfo(filePath);
			file.Directory.Create();

			if (File.Exists(filePath))
			{
				string json = File.ReadAllText(file.FullName);
				return json;
			}
			else
			{
				if (this.debugLogging)
				{
					Debug.LogError(string.Concat("BraredexStatisticEventsStorage.EventsForReport error - file not found: events", packFileIndex));
				}

				return "[]";
			}
		}
		catch (Exception ex)
		{
			if (this.debugLogging)
			{
				Debug.LogError(string.Concat("BraredexStatisticEventsStorage.EventsForReport error: " + ex.Message + " " + ex.StackTrace));
			}

			throw ex;
		}
	}

	/// <summary>
	/// Cuts the list into full packs. Example with limit 50 and 120 events at write index N: events
	/// 0-49 go to file N and 50-99 to N+1, leaving 20 that are written to N+2. N+2 stays open
	/// unless forceCloseCurrentPack, in which case the index becomes N+3 and the list is cleared.
	/// Exactly 50 events leave nothing after the loop, so that pack closes even without forcing.
	/// </summary>
	private void Save(bool forceCloseCurrentPack)
	{
		int packLimit = this.ReportPackLimit;
		if (packLimit <= 0)
		{
			packLimit = BraredexStatisticsStorage.DefaultReportPackLimit;
		}

		while (this.events.Count >= packLimit)
		{
			List<Dictionary<string, object>> eventsForSave = this.events.GetRange(0, packLimit);
			bool savant = this.SaveEventsToFile(eventsForSave, storageHelper.WriteEventsFileIndex);

			// A failed write stops here with the events still in memory and the index unchanged,
			// so the next Save retries the same file.
			if (savant)
			{
				storageHelper.WriteEventsFileIndex++;
				this.events.RemoveRange(0, packLimit);
			}
			else
			{
				return;
			}
		}

		// The partial pack is written without advancing the index, so later events extend it by
		// rewriting the same file.
		if (this.events.Count > 0)
		{
			bool savant = this.SaveEventsToFile(this.events, storageHelper.WriteEventsFileIndex);

			if (savant)
			{
				if (forceCloseCurrentPack)
				{
					storageHelper.WriteEventsFileIndex++;
					this.events.Clear();
				}
			}
			else
			{
				return;
			}
		}
	}

	/// <summary>
	/// Writes to a .tmp file first and then replaces the target, so a failure during the write
	/// leaves the previous version of the pack file in place. Any exception is turned into false.
	/// </summary>
	private bool SaveEventsToFile(List<Dictionary<string, object>> eventsForSave, int fileIndex)
	{
		try
		{
			string json = JsonConvert.SerializeObject(eventsForSave);
			byte[] bytes = Encoding.UTF8.GetBytes(json.ToCharArray());

			string tempFilePath = string.Concat(PathUtils.StorageEventsPath, "events", fileIndex, ".tmp");
			FileInfo tempFile = new FileInfo(tempFilePath);
			tempFile.Directory.Create();
			File.WriteAllBytes(tempFile.FullName, bytes);

			string filePath = string.Concat(PathUtils.StorageEventsPath, "events", fileIndex);
			FileInfo file = new FileInfo(filePath);
			if (File.Exists(filePath))
			{
				File.Delete(file.FullName);
			}

			File.Move(tempFilePath, file.FullName);

			return true;
		}
		catch (Exception ex)
		{
			if (this.debugLogging)
			{
				Debug.LogError("BraredexStatisticEventsStorage.save error: " + ex.Message + " " + ex.StackTrace);
			}

			return false;
		}
	}

	/// <summary>
	/// Only the file at the current write index is read, because lower indexes are closed packs
	/// that stay on disk until sent; a missing file leaves the list as it was. Errors are rethrown,
	/// which stops Awake before the stacks are closed.
	/// </summary>
	private void Load()
	{	
		try 
		{
			string filePath = string.Concat(PathUtils.StorageEventsPath, "events", storageHelper.WriteEventsFileIndex);
			FileInfo file = new FileInfo(filePath);
			file.Directory.Create();

			if (File.Exists(filePath))
			{
				string json = File.ReadAllText(file.FullName);
				
				this.events.Clear();
				this.events.AddRange(JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(json));
			}
		}
		catch (Exception ex) {
			if (this.debugLogging)
			{
				Debug.LogError("BraredexStatisticEventsStorage.Load error: " + ex.Message + " " + ex.StackTrace);
			}

			throw;
		}
	}

	/// <summary>
	/// The started event stays in PlayerPrefs until CloseLevelStack; if the app ends first, the
	/// next Awake logs it as a LevelEndedEvent with state "forceExit". OpenCardStack works the same
	/// way for cards.
	/// </summary>
	public void OpenLevelStack(Dictionary<string, object> statEvent) {
		string json = JsonConvert.SerializeObject(statEvent);
		PlayerPrefs.SetString("UncompletedLevelStartedEvent", json);
		PlayerPrefs.Save();
	}
	
	public void CloseLevelStack() {
		if (PlayerPrefs.HasKey("UncompletedLevelStartedEvent"))
		{
			PlayerPrefs.DeleteKey("UncompletedLevelStartedEvent");
			PlayerPrefs.Save();
		}
	}
	
	public void OpenCardStack(Dictionary<string, object> statEvent) {
		string json = JsonConvert.SerializeObject(statEvent);
		PlayerPrefs.SetString("UncompletedCardStartedEvent", json);
		PlayerPrefs.Save();
	}
	
	public void CloseCardStack() {
		if (PlayerPrefs.HasKey("UncompletedCardStartedEvent"))
		{
			PlayerPrefs.DeleteKey("UncompletedCardStartedEvent");
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Each stored event gets NextEventId, which is the id LogEvent's increment then reaches: with
	/// current id 41 the event gets 42 and the counter becomes 42. The event is logged only when
	/// "p" deserializes to a JObject, but the key is deleted either way. Cards are handled before
	/// levels.
	/// </summary>
	private void CloseStackEvents()
	{
		if (PlayerPrefs.HasKey("UncompletedCardStartedEvent"))
		{
			var uncompletedCardStartedEvent = JsonConvert.DeserializeObject<Dictionary<string, object>>(PlayerPrefs.GetString("UncompletedCardStartedEvent"));
			if (uncompletedCardStartedEvent != null)
			{
				uncompletedCardStartedEvent["id"] = storageHelper.NextEventId;
				uncompletedCardStartedEvent["e"] = "CardEndedEvent";
				if (uncompletedCardStartedEvent.ContainsKey("p"))
				{
					JObject uncompletedCardParams = uncompletedCardStartedEvent["p"] as JObject;
					if (uncompletedCardParams != null)
					{
						uncompletedCardParams["state"] = "forceExit";
						this.LogEvent(uncompletedCardStartedEvent, false);
					}
				}
			}
			this.CloseCardStack();
		}

		if (PlayerPrefs.HasKey("UncompletedLevelStartedEvent"))
		{
			var uncompletedLevelStartedEvent = JsonConvert.DeserializeObject<Dictionary<string, object>>(PlayerPrefs.GetString("UncompletedLevelStartedEvent"));
			if (uncompletedLevelStartedEvent != null)
			{
				uncompletedLevelStartedEvent["id"] = storageHelper.NextEventId;
				uncompletedLevelStartedEvent["e"] = "LevelEndedEvent";
				if (uncompletedLevelStartedEvent.ContainsKey("p"))
				{
					JObject uncompletedLevelParams = uncompletedLevelStartedEvent["p"] as JObject;
					if (uncompletedLevelParams != null)
					{
						uncompletedLevelParams["state"] = "forceExit";
						this.LogEvent(uncompletedLevelStartedEvent, false);
					}
				}
			}
			this.CloseLevelStack();
		}
	}

	private IEnumerator SendReport_cor(string reportingPointName)
	{
		if(!GlobalNetworkState.CanUseInternet || reportIsSending)
			yield break;
		// Example: last sent 4 and write index 7 sends file 5; file 6 is also pending, and 7 is
		// the open pack.
		int nowSendPackIndex = storageHelper.LastSendedEventsFileIndex + 1;
		if (nowSendPackIndex < storageHelper.WriteEventsFileIndex && !string.IsNullOrEmpty(LinksUtils.reportHost))
		{
			this.reportIsSending = true;

			if (this.debugLogging)
			{
				Debug.LogWarning("SendReport Start: " + reportingPointName);	
			}

			string eventsForReport = this.EventsForReport(nowSendPackIndex);

			// The counter starts at -1 and is reset to -1 after a success, so the first attempt
			// for a file reports 0; it is persisted before the request.
			storageHelper.CurrentFileAttemptsCount++;

			// Wraps the stored array in an object that also carries the reporting point name and
			// the attempt count.
			eventsForReport = "{  \"reportingPoint\": \"" + reportingPointName + "\", \"events\": " + eventsForReport + ", \"attempts\": " + storageHelper.CurrentFileAttemptsCount + " }";

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");

			byte[] data = Encoding.UTF8.GetBytes(eventsForReport.ToCharArray());

			// Passing a body makes this a POST to the player's device id path on the report host.
			WWW www = new WWW(LinksUtils.reportHost + "/user/" + GameModel.Player.deviceId, data, headers);

			yield return www;
			
			this.reportIsSending = false;

			if(www.error != null)
			{
				if (this.debugLogging)
				{
					Debug.LogWarning("SendReport Error: " + www.error);
				}
			}
			else if (www.text == "success")
			{
				if (this.debugLogging)
				{
					Debug.LogWarning("SendReport Success");
				}

				this.RemoveReportedEvents(nowSendPackIndex);
				storageHelper.LastSendedEventsFileIndex++;
				storageHelper.CurrentFileAttemptsCount = -1;

				// Chains straight to the next pending file; reportIsSending is already false, so
				// the new coroutine is not blocked.
				int nextSendPackIndex = storageHelper.LastSendedEventsFileIndex + 1;
				if (nextSendPackIndex < storageHelper.WriteEventsFileIndex)
				{
					this.SendEvents(reportingPointName);
				}
			}
			else
			{
				if (this.debugLogging)
				{
					Debug.LogWarning("SendReport Failure");
				}
			}
		}
	}

	private void RemoveReportedEvents(int packFileIndex)
	{
		string filePath = string.Concat(PathUtils.StorageEventsPath, "events", packFileIndex);
		FileInfo file = new FileInfo(filePath);

		if (File.Exists(filePath))
		{
			File.Delete(file.FullName);
		}

		// Runs script in the hosting page that calls FS.syncfs, so the deletion reaches the
		// browser-side file system.
		Application.ExternalEval("FS.syncfs(false, function (err) { });");
	}
}

public class BraredexStatisticsStorageDummy : IBraredexStatisticsStorage {

	public BraredexStatisticsStorageDummy() { }

	public int CurrentEventId { get { return 0; } }
	public int NextEventId { get { return 1; } }
	
	public int ReportPackLimit { get; set; }
	
	public void LogEvent(Dictionary<string, object> statEvent, bool isReportingPoint) {
		UnityEngine.Debug.Log( statEvent.RecursiveString("\t") );
	}

	public void SendEvents(string reportingPointName) { }
	
	public void OpenLevelStack(Dictionary<string, object> statEvent) { }
	public void CloseLevelStack() { }
	
	public void OpenCardStack(Dictionary<string, object> statEvent) { }
	public void CloseCardStack() { }
}

public class BraredexStatisticsStorageHelper
{
	private int writeEventsFileIndex;
	private int lastSendedEventsFileIndex;
	private int currentFileAttemptsCount;
	
	private int currentEventId;

	/// <summary>
	/// Takes the larger of the stored id and SettingsWrapper.LastEventId: settings "120" and prefs
	/// 100 set prefs to 120. Defaults of 0 for the write index and -1 for the last sent index make
	/// file 0 both the first written and the first sent.
	/// </summary>
	public BraredexStatisticsStorageHelper()
	{
		if (!string.IsNullOrEmpty(GameModel.SettingsWrapper.LastEventId) && int.Parse(GameModel.SettingsWrapper.LastEventId) > PlayerPrefs.GetInt("BraredexStat_eventId", 0))
		{
			PlayerPrefs.SetInt("BraredexStat_eventId", int.Parse(GameModel.SettingsWrapper.LastEventId));
		}
		this.currentEventId = PlayerPrefs.GetInt("BraredexStat_eventId", 0);
		this.StoreEventId();

		this.writeEventsFileIndex = PlayerPrefs.GetInt("BraredexStat_writeEventsFileIndex", 0);
		this.lastSendedEventsFileIndex = PlayerPrefs.GetInt("BraredexStat_lastSendedEventsFileIndex", -1);
		this.currentFileAttemptsCount = PlayerPrefs.GetInt("BraredexStat_currentFileAttemptsCount", -1);
	}

	public int WriteEventsFileIndex {
		get {
			return this.writeEventsFileIndex;
		}
		// Each setter persists immediately with PlayerPrefs.Save, so indexes survive a crash right
		// after they change.
		set {
			this.writeEventsFileIndex = value;
			PlayerPrefs.SetInt("BraredexStat_writeEventsFileIndex", value);
			PlayerPrefs.Save();
		}
	}

	public int LastSendedEventsFileIndex
	{
		get {
			return this.lastSendedEventsFileIndex;
		}
		set {
			this.lastSendedEventsFileIndex = value;
			PlayerPrefs.SetInt("BraredexStat_lastSendedEventsFileIndex", value);
			PlayerPrefs.Save();
		}
	}

	public int CurrentFileAttemptsCount
	{
		get {
			return this.currentFileAttemptsCount;
		}
		set {
			this.currentFileAttemptsCount = value;
			PlayerPrefs.SetInt("BraredexStat_currentFileAttemptsCount", value);
			PlayerPrefs.Save();
		}
	}

	public int CurrentEventId {
		get {
			return this.currentEventId;
		}
	}

	public int NextEventId {
		get {
			return this.CurrentEventId + 1;
		}
	}
	
	/// <summary>
	/// Updates PlayerPrefs only; SettingsWrapper.LastEventId changes when StoreEventId runs, which
	/// here happens from the constructor.
	/// </summary>
	public void IncrementEventId() {
		this.currentEventId = this.NextEventId;
		PlayerPrefs.SetInt("BraredexStat_eventId", this.currentEventId);
		PlayerPrefs.Save();
	}
	
	public void StoreEventId() {
		GameModel.SettingsWrapper.LastEventId = this.currentEventId.ToString();
	}
}
