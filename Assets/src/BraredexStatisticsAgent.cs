/*
 * Turns the app's generic statistic events into named event dictionaries, logs them through a
 * storage object and asks that storage to send batches at a few fixed points. Each post looks up a
 * description in one of two tables built at construction. It builds the event with storage's next
 * event id and with the caller's parameters merged with the current session ids. It then logs the
 * event unless report generation is off or its name is blacklisted. Start and End of the Session,
 * Level, Card and Paywall spans also record and drop a session id. After every post, SendReports
 * decides whether a batch goes out.
 */
using System;
using System.Collections.Generic;

public class BraredexStatisticsAgent : IStatisticsAgent, IBaseStatisticsAgent
{
  /// <summary>
  /// Starts as a default instance and is replaced only by a non-null argument to
  /// ApplyReportSettings, so the fields read from it are always available.
  /// </summary>
  private ReportSettings reportSettings = new ReportSettings();
  /// <summary>
  /// Makes the forced send in ApplyReportSettings happen on the first call only, whatever later
  /// calls pass.
  /// </summary>
  private bool isReportSettingsInited;
  private IBraredexStatisticsStorage storage;
  private Dictionary<StatisticInstantEvent, BraredexEventDescription> instantEventsFilter;
  private Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, BraredexEventDescription>> timedEventsFilter;
  /// <summary>
  /// Holds the current session id for each span in sessionEvents while that span is open.
  /// ExtendedParams reads it to stamp every logged event.
  /// </summary>
  private Dictionary<StatisticTimedEvent, string> sessionIds = new Dictionary<StatisticTimedEvent, string>();
  /// <summary>
  /// Only these timed events open and close a session id; other timed events never touch
  /// sessionIds.
  /// </summary>
  private HashSet<StatisticTimedEvent> sessionEvents = new HashSet<StatisticTimedEvent> {StatisticTimedEvent.Session, StatisticTimedEvent.Level, StatisticTimedEvent.Card, StatisticTimedEvent.Paywall};

  public BraredexStatisticsAgent(IBraredexStatisticsStorage storage)
  {
    // A null storage is swapped for the dummy, so no later call needs a null check.
    this.storage = storage ?? new BraredexStatisticsStorageDummy();
    instantEventsFilter = InstantEventsFilter();
    timedEventsFilter = TimedEventsFilter();
    // Gives storage a pack limit from the default settings before any settings are applied.
    this.storage.ReportPackLimit = reportSettings.batchSize;
  }

  /// <summary>
  /// Applies new settings, or keeps the current ones when given null. The batch size is pushed to
  /// storage either way.
  /// </summary>
  public void ApplyReportSettings(ReportSettings reportSettings)
  {
    if (reportSettings != null)
      this.reportSettings = reportSettings;
    storage.ReportPackLimit = this.reportSettings.batchSize;
    if (!isReportSettingsInited)
    {
      isReportSettingsInited = true;
      // This runs once, even if sendReports is false in these settings. In that case nothing is
      // sent and no forced send is tried again.
      SendReports(BraredexStatisticsReportingPoint.Force);
    }
  }

  /// <summary>
  /// Events missing from instantEventsFilter are not logged but still reach SendReports.
  /// AppMinimize is both logged and mapped to the Minimize point, so its own event is logged before
  /// the "Minimize" batch is requested.
  /// </summary>
  public void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams)
  {
    var reportingPoint = ReportingPointFromEvent(statEvent);
    if (instantEventsFilter.ContainsKey(statEvent))
    {
      var eventDescription = instantEventsFilter[statEvent];
      LogBraredexEvent(eventDescription, statParams, reportingPoint);
    }
    SendReports(reportingPoint);
  }

  public void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams)
  {
    // Only Level with End maps to a reporting point. Every other timed post passes None and sends
    // nothing.
    var reportingPoint = ReportingPointFromEvent(statEvent, state);
    // The id is stored before logging, so the Start event of a span already carries its own new
    // session id in its parameters.
    if (sessionEvents.Contains(statEvent) && state == StatisticTimedEventState.Start)
      sessionIds[statEvent] = storage.NextEventId.ToString();
    if (timedEventsFilter.ContainsKey(statEvent))
    {
      var eventDescriptions = timedEventsFilter[statEvent];
      if (eventDescriptions.ContainsKey(state))
      {
        var eventDescription = eventDescriptions[state];
        LogBraredexEvent(eventDescription, statParams, reportingPoint);
      }
    }
    // Removal comes after logging, so the End event still carries the id. Events logged later get
    // an empty string for that slot. Session has no End description, so its End only clears the
    // id.
    if (sessionEvents.Contains(statEvent) && state == StatisticTimedEventState.End)
      sessionIds.Remove(statEvent);
    SendReports(reportingPoint);
  }

  /// <summary>
  /// Builds one event, keeps the level and card stacks in step with it, and hands it to storage.
  /// </summary>
  private void LogBraredexEvent(BraredexEventDescription eventDescription, Dictionary<StatisticParam, object> statParams, BraredexStatisticsReportingPoint reportingPoint)
  {
    // Every event gets the four session-id params from ExtendedParams in addition to the caller's
    // params, before the description picks the ones it links.
    var braredexEvent = eventDescription.BuildEvent(storage.NextEventId, statParams.Merge(ExtendedParams()));
    var eventToLog = braredexEvent.ToDictionary();

    // Stacks are opened before the event is logged and closed only after it. Both boundary events
    // are therefore logged while their stack is open. This runs even when the event itself is not
    // logged.
    if (eventDescription.name == "LevelStartedEvent")
      storage.OpenLevelStack(eventToLog);
    else if (eventDescription.name == "CardStartedEvent")
      storage.OpenCardStack(eventToLog);

    // The second LogEvent argument is true only for level-end and minimize events, the two posts
    // that go on to request a batch.
    if (reportSettings.generateReports)
      if (reportSettings.blackList == null || !reportSettings.blackList.Contains(eventDescription.name))
        storage.LogEvent(eventToLog, reportingPoint != BraredexStatisticsReportingPoint.None);

    if (eventDescription.name == "CardEndedEvent")
      storage.CloseCardStack();
    else if (eventDescription.name == "LevelEndedEvent")
      storage.CloseLevelStack();
  }

  /// <summary>
  /// Maps a reporting point to a batch label. None matches no case, leaves batchType null, and
  /// nothing is sent. For example, Level gives "LevelEndedEvent", and that batch goes out if
  /// sendReports is set.
  /// </summary>
  private void SendReports(BraredexStatisticsReportingPoint reportingPoint)
  {
    string batchType = null;
    switch (reportingPoint)
    {
      case BraredexStatisticsReportingPoint.Force:
        batchType = "Forced";
        break;
      case BraredexStatisticsReportingPoint.Level:
        batchType = "LevelEndedEvent";
        break;
      case BraredexStatisticsReportingPoint.Minimize:
        batchType = "Minimize";
        break;
    }

    if (reportSettings.sendReports && !string.IsNullOrEmpty(batchType))
      storage.SendEvents(batchType);
  }

  /// <summary>
  /// Always returns all four keys. A span with no open session yields string.Empty instead of a
  /// missing key, so descriptions linking these params always find them.
  /// </summary>
  private Dictionary<StatisticParam, object> ExtendedParams()
  {
    return new Dictionary<StatisticParam, object>
    {
      { StatisticParam.PESessionId,       sessionIds.ContainsKey(StatisticTimedEvent.Session)  ? sessionIds[StatisticTimedEvent.Session]  : string.Empty },
      { StatisticParam.PELevelSessionId,  sessionIds.ContainsKey(StatisticTimedEvent.Level)    ? sessionIds[StatisticTimedEvent.Level]    : string.Empty },
      { StatisticParam.PECardSessionId,   sessionIds.ContainsKey(StatisticTimedEvent.Card)     ? sessionIds[StatisticTimedEvent.Card]     : string.Empty },
      { StatisticParam.PEPaywallSessionId, sessionIds.ContainsKey(StatisticTimedEvent.Paywall) ? sessionIds[StatisticTimedEvent.Paywall] : string.Empty }
    };
  }

  /// <summary>
  /// Only AppMinimize triggers a send among instant events.
  /// </summary>
  private static BraredexStatisticsReportingPoint ReportingPointFromEvent(StatisticInstantEvent statEvent)
  {
    return statEvent == StatisticInstantEvent.AppMinimize ? BraredexStatisticsReportingPoint.Minimize : BraredexStatisticsReportingPoint.None;
  }

  /// <summary>
  /// Card, Paywall and Session ends return None, so only finishing a level requests a batch among
  /// timed events.
  /// </summary>
  private static BraredexStatisticsReportingPoint ReportingPointFromEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state)
  {
    return statEvent == StatisticTimedEvent.Level && state == StatisticTimedEventState.End ? BraredexStatisticsReportingPoint.Level : BraredexStatisticsReportingPoint.None;
  }

  /// <summary>
  /// None means "log, but request no batch". The other values each select one batch label in
  /// SendReports.
  /// </summary>
  private enum BraredexStatisticsReportingPoint
  {
    None,
    Force,
    Level,
    Minimize
  }

  /// <summary>
  /// Immutable snapshot of one event. Its fields are filled only from BuildEvent.
  /// </summary>
  private class BraredexEvent
  {
    public readonly int id;
    public readonly string name;
    public readonly double timestamp;
    public readonly string locale;
    public readonly int network;
    public readonly string appVersion;
    public readonly string framework;
    public readonly Dictionary<string, object> parameters;

    public BraredexEvent(int id, string name,
      double timestamp, string locale, int network, string appVersion,
      string framework, Dictionary<string, object> parameters)
    {
      this.id = id;
      this.name = name;
      this.timestamp = timestamp;
      this.locale = locale;
      this.network = network;
      this.appVersion = appVersion;
      this.framework = framework;
      this.parameters = parameters;
    }

    /// <summary>
    /// Short keys form the dictionary that storage receives. For example, a LevelEndedEvent becomes
    /// e = "LevelEndedEvent", f = "unity" and p holding the linked params.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
      return new Dictionary<string, object>
      {
        {"id", id},
        {"e", name},
        {"ut", timestamp},
        {"l", locale},
        {"n", network},
        {"v", appVersion},
        {"f", framework},
        {"p", parameters},
      };
    }
  }

  /// <summary>
  /// Pairs an event name with a map from output parameter keys to the StatisticParam each is read
  /// from.
  /// </summary>
  private class BraredexEventDescription
  {
    public readonly string name;
    /// <summary>
    /// A null link gives the event an empty parameter dictionary instead of failing.
    /// </summary>
    public readonly Dictionary<string, StatisticParam> link;

    public BraredexEventDescription(string name, Dictionary<string, StatisticParam> link = null)
    {
      this.name = name;
      this.link = link;
    }

    /// <summary>
    /// statParams must hold _Timestamp as a boxed double, _Locale and _AppVersion as strings, and
    /// _Network as a boxed int. These are read by direct index and unboxed, so a missing key or a
    /// differently typed value throws. That happens even when link is null.
    /// </summary>
    public BraredexEvent BuildEvent(int eventId, Dictionary<StatisticParam, object> statParams)
    {
      var parameters = link != null && statParams != null ? link.Link(statParams) : new Dictionary<string, object>();
      return new BraredexEvent(eventId, name,
        (double)statParams[StatisticParam._Timestamp],
        (string)statParams[StatisticParam._Locale],
        (int)statParams[StatisticParam._Network],
        (string)statParams[StatisticParam._AppVersion],
        "unity", parameters);
    }
  }

  /// <summary>
  /// Instant events not listed here are never logged. ABTestChange and PushTokenChange both log as
  /// "UserProfile" and differ only in whether Details lands under "abTest" or "pushServer".
  /// </summary>
  private static Dictionary<StatisticInstantEvent, BraredexEventDescription> InstantEventsFilter()
  {
    return new Dictionary<StatisticInstantEvent, BraredexEventDescription>
    {
      {
        StatisticInstantEvent.PaymentRequest, new BraredexEventDescription("PaymentRequest", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"psid", StatisticParam.PEPaywallSessionId},
          {"source", StatisticParam.Source},
          {"sourceGroup", StatisticParam.Group},
          {"productId", StatisticParam.Id},
          {"type", StatisticParam.Type},
        })
      },
      {
        StatisticInstantEvent.Payment, new BraredexEventDescription("Payment", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"psid", StatisticParam.PEPaywallSessionId},
          {"source", StatisticParam.Source},
          {"sourceGroup", StatisticParam.Group},
          {"productId", StatisticParam.Id},
          {"type", StatisticParam.Type},
          {"state", StatisticParam.State},
        })
      },
      {
        StatisticInstantEvent.ABTestChange, new BraredexEventDescription("UserProfile", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"abTest", StatisticParam.Details},
          {"installTimestamp", StatisticParam.InitTime},
          {"timeZoneOffset" , StatisticParam.TimeOffset},
        })
      },
      {
        StatisticInstantEvent.PushTokenChange, new BraredexEventDescription("UserProfile", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"pushServer", StatisticParam.Details},
          {"installTimestamp", StatisticParam.InitTime},
          {"timeZoneOffset" , StatisticParam.TimeOffset},
        })
      },
      {
        StatisticInstantEvent.LocaleSwitch, new BraredexEventDescription("LocaleSwitch", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"prevLocale", StatisticParam.PreviousVersion},
        })
      },
      {
        StatisticInstantEvent.Dispatch, new BraredexEventDescription("Dispatch", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"dispatchType", StatisticParam.Type},
          {"launchType", StatisticParam.LaunchType},
          {"prevContentVersion", StatisticParam.PreviousVersion},
          {"contentVersion", StatisticParam.Version},
          {"error", StatisticParam.Error},
        })
      },
      {
        StatisticInstantEvent.AppMinimize, new BraredexEventDescription("Minimize", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"cardsStarted", StatisticParam.CardsStarted},
          {"cardsEnded", StatisticParam.CardsEnded},
          {"levelsStarted", StatisticParam.LevelsStarted},
          {"levelsEnded", StatisticParam.LevelsEnded},
          {"screenName", StatisticParam.Scene},
        })
      },
      {
        StatisticInstantEvent.LogInfo, new BraredexEventDescription("Log:Info", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"name", StatisticParam.Name},
          {"description", StatisticParam.Description},
          {"details", StatisticParam.Details},
          {"callStack", StatisticParam.CallStack},
        })
      },
      {
        StatisticInstantEvent.LogWarning, new BraredexEventDescription("Log:Warning", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"name", StatisticParam.Name},
          {"description", StatisticParam.Description},
          {"details", StatisticParam.Details},
          {"callStack", StatisticParam.CallStack},
        })
      },
      {
        StatisticInstantEvent.LogError, new BraredexEventDescription("Log:Error", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"name", StatisticParam.Name},
          {"description", StatisticParam.Description},
          {"details", StatisticParam.Details},
          {"callStack", StatisticParam.CallStack},
        })
      },
      {
        StatisticInstantEvent.LogCrash, new BraredexEventDescription("Log:Crash", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"name", StatisticParam.Name},
          {"description", StatisticParam.Description},
          {"details", StatisticParam.Details},
          {"callStack", StatisticParam.CallStack},
        })
      },
      {
        StatisticInstantEvent.StandaloneAction, new BraredexEventDescription("StandaloneAction", new Dictionary<string, StatisticParam>
        {
          {"sid", StatisticParam.PESessionId},
          {"name", StatisticParam.Name},
          {"type", StatisticParam.Type},
          {"action", StatisticParam.Success},
          {"activeTime", StatisticParam.CardTime},
        })
      },
    };
  }

  /// <summary>
  /// Level and Card names here must match the strings LogBraredexEvent compares to open and close
  /// stacks, and "LevelEndedEvent" also names the level batch. Renaming one of them silently breaks
  /// that link. Session has only a Start entry, and Paywall has no reporting point.
  /// </summary>
  private static Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, BraredexEventDescription>> TimedEventsFilter()
  {
    return new Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, BraredexEventDescription>>
    {
      {
        StatisticTimedEvent.Session, new Dictionary<StatisticTimedEventState, BraredexEventDescription>
        {
          {
            StatisticTimedEventState.Start, new BraredexEventDescription("Session", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"timeZoneOffset", StatisticParam.Offset},
              {"sessionType", StatisticParam.Type},
              {"vendorId", StatisticParam.Id},
              {"scrW", StatisticParam.ScreenWidth},
              {"scrH", StatisticParam.ScreenHeight},
              {"dpi", StatisticParam.ScreenDpi},
              {"source", StatisticParam.Source},
            })
          },
        }
      },
      {
        StatisticTimedEvent.Paywall, new Dictionary<StatisticTimedEventState, BraredexEventDescription>
        {
          {
            StatisticTimedEventState.Start, new BraredexEventDescription("HtmlPaywallStarted", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"psid", StatisticParam.PEPaywallSessionId},
              {"source", StatisticParam.Source},
              {"group", StatisticParam.Group},
            })
          },
          {
            StatisticTimedEventState.End, new BraredexEventDescription("HtmlPaywallEnded", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"psid", StatisticParam.PEPaywallSessionId},
              {"source", StatisticParam.Source},
              {"group", StatisticParam.Group},
              {"activeTime", StatisticParam._ActiveTime},
              {"startTime", StatisticParam._StartTime},
            })
          },
        }
      },
      {
        StatisticTimedEvent.Level, new Dictionary<StatisticTimedEventState, BraredexEventDescription>
        {
          {
            StatisticTimedEventState.Start, new BraredexEventDescription("LevelStartedEvent", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"lsid", StatisticParam.PELevelSessionId},
              {"levelId", StatisticParam.LevelId},
              {"chapterId", StatisticParam.ChapterId},
              {"index", StatisticParam.Index},
              {"totalCards", StatisticParam.Count},
              {"loadingTime", StatisticParam._LoadingTime},
              {"continuous", StatisticParam.Continuous},
            })
          },
          {
            StatisticTimedEventState.End, new BraredexEventDescription("LevelEndedEvent", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"lsid", StatisticParam.PELevelSessionId},
              {"levelId", StatisticParam.LevelId},
              {"stars", StatisticParam.Stars},
              {"endedCards", StatisticParam.CardsEnded},
              {"state", StatisticParam.State},
              {"activeTime", StatisticParam._ActiveTime},
              {"continuous", StatisticParam.Continuous},
            })
          }
        }
      },
      {
        StatisticTimedEvent.Card, new Dictionary<StatisticTimedEventState, BraredexEventDescription>
        {
          {
            StatisticTimedEventState.Start, new BraredexEventDescription("CardStartedEvent", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"lsid", StatisticParam.PELevelSessionId},
              {"csid", StatisticParam.PECardSessionId},
              {"cardId", StatisticParam.CardId},
              {"levelId", StatisticParam.LevelId},
              {"loadingTime", StatisticParam._LoadingTime},
              {"continuous", StatisticParam.Continuous},
            })
          },
          {
            StatisticTimedEventState.End, new BraredexEventDescription("CardEndedEvent", new Dictionary<string, StatisticParam>
            {
              {"sid", StatisticParam.PESessionId},
              {"lsid", StatisticParam.PELevelSessionId},
              {"csid", StatisticParam.PECardSessionId},
              {"cardId", StatisticParam.CardId},
              {"levelId", StatisticParam.LevelId},
              {"continuous", StatisticParam.Continuous},
              {"activeTime", StatisticParam._ActiveTime},
              {"success", StatisticParam.Success},
              {"state", StatisticParam.State},
              {"help", StatisticParam.Help},
              {"startTime", StatisticParam._StartTime},
            })
          }
        }
      },
    };
  }
}
