/*
 * Turns app notifications into analytics events and sends each one to every registered statistics
 * agent. Awake subscribes one handler per notification. Each handler builds a parameter dictionary
 * and routes it through PostInstantEvent or PostTimedEvent, which add timestamp, network, locale
 * and version values before the agents see it. Timed events share two per-event maps: saved
 * parameters, so that values given at Prepare or Start still travel with Pause, Progress and End,
 * and Timer objects that measure loading and active time. OnApplicationPause suspends and resumes
 * every Timer, and a long absence starts a new Session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Braredex.Localization;
using UnityEngine;
using LogType = UnityEngine.LogType;

/// <summary>
/// Added to a scene object; every instance subscribes to the notification center and to Unity's log
/// callback in its own Awake.
/// </summary>
public class ReportCenter : MonoBehaviour
{
    /// <summary>
    /// Set when the intro movie starts and cleared on the next resume, so that playing the movie
    /// does not count as a minimize.
    /// </summary>
    private bool waitForMovieEnd;
    /// <summary>
    /// Checked in OnApplicationPause and, while true, blocks both the minimize and the unpause
    /// reporting; the next resume clears it and posts ON_PARENT_CORNER_ENDED.
    /// </summary>
    private bool waitForParentWebviewClosed;
    /// <summary>
    /// Set after a web link is opened, so that leaving the app for the link is neither reported as
    /// a minimize nor times out the session; cleared on the next resume.
    /// </summary>
    private bool waitForAppserverWeblinkClosed;

    /// <summary>
    /// Timestamp of the last reported minimize, taken from Utils.GetTimestamp; an unpause subtracts
    /// it to get the time spent away.
    /// </summary>
    private double appMinimizeTimestamp;

    /// <summary>
    /// Holds the started and ended card and level counters plus the screen stack; OnAppMinimized
    /// reports the counters and then sets them back to zero.
    /// </summary>
    readonly StatisticsCollector collector = new StatisticsCollector();
    /// <summary>
    /// Starts at All, so every log type passes CheckValidLogType until remote report settings
    /// arrive.
    /// </summary>
    LogLevels currentLogLevel = LogLevels.All;

    /// <summary>
    /// Parameters last posted for each timed event still open; they are merged into its later
    /// states and removed at End.
    /// </summary>
    readonly CustomDictionary<StatisticTimedEvent, Dictionary<StatisticParam, object>> timedEventStorage = new CustomDictionary<StatisticTimedEvent, Dictionary<StatisticParam, object>>();
    /// <summary>
    /// One Timer per timed event; it is created at Prepare or Start and removed at End.
    /// </summary>
    readonly CustomDictionary<StatisticTimedEvent, Timer> timedEventTimers = new CustomDictionary<StatisticTimedEvent, Timer>();
    /// <summary>
    /// Receivers of every event, called in the order they were added in Awake.
    /// </summary>
    readonly List<IBaseStatisticsAgent> statisticAgents = new List<IBaseStatisticsAgent>();

    /// <summary>
    /// Handlers are registered before any agent is added, so a notification posted synchronously
    /// during this method would reach an empty agent list.
    /// </summary>
    void Awake()
    {
        NotificationCenter.Instance.AddObserver(this, OnReportSettingsReceived, NotificationName.ON_REPORT_SETTING_RECIEVED);

        NotificationCenter.Instance.AddObserver(this, OnInit, NotificationName.ON_INIT);
        NotificationCenter.Instance.AddObserver(this, OnLanguageLoadingFaled, NotificationName.ON_LANGUAGE_LOADING_FAILED);

        NotificationCenter.Instance.AddObserver(this, OnDispatch, NotificationName.ON_DISPATCH);
        NotificationCenter.Instance.AddObserver(this, OnABTestChanged, NotificationName.ON_AB_TESTS_CHANGED);
        NotificationCenter.Instance.AddObserver(this, OnAppStarted, NotificationName.ON_APP_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnAppUnpaused, NotificationName.ON_APP_UNPAUSED);
        NotificationCenter.Instance.AddObserver(this, OnAppMinimized, NotificationName.ON_APP_MINIMIZED);

        NotificationCenter.Instance.AddObserver(this, OnLanguageSwitched, NotificationName.ON_LOCALE_SWITCH);

        NotificationCenter.Instance.AddObserver(this, OnMapPrepare, NotificationName.ON_MAP_OPENED);
        NotificationCenter.Instance.AddObserver(this, OnMapOpened, NotificationName.ON_MAP_START);
        NotificationCenter.Instance.AddObserver(this, OnMapClosed, NotificationName.ON_MAP_CLOSED);

        NotificationCenter.Instance.AddObserver(this, OnSecureOpened, NotificationName.ON_SECURE_OPENED);
        NotificationCenter.Instance.AddObserver(this, OnSecureClosed, NotificationName.ON_SECURE_CLOSED);

        NotificationCenter.Instance.AddObserver(this, OnSettingsOpened, NotificationName.ON_SETTINGS_OPENED);
        NotificationCenter.Instance.AddObserver(this, OnSettingsClosed, NotificationName.ON_SETTINGS_CLOSED);

        NotificationCenter.Instance.AddObserver(this, OnLoadingStarted, NotificationName.ON_LOADING_STARTED);

        NotificationCenter.Instance.AddObserver(this, OnLevelPrepare, NotificationName.ON_LEVEL_PREPARE);
        NotificationCenter.Instance.AddObserver(this, OnLevelStarted, NotificationName.ON_LEVEL_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnLevelEnded, NotificationName.ON_LEVEL_ENDED);

        NotificationCenter.Instance.AddObserver(this, OnCardPrepare, NotificationName.ON_CARD_PREPARE);
        NotificationCenter.Instance.AddObserver(this, OnCardStarted, NotificationName.ON_CARD_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnCardResume, NotificationName.ON_CARD_RESUME);
        NotificationCenter.Instance.AddObserver(this, OnCardPause, NotificationName.ON_CARD_PAUSE);
        NotificationCenter.Instance.AddObserver(this, OnCardEnded, NotificationName.ON_CARD_ENDED);
        NotificationCenter.Instance.AddObserver(this, OnCardClosed, NotificationName.ON_CARD_CLOSED);

        NotificationCenter.Instance.AddObserver(this, OnIntroMovieStarted, NotificationName.ON_INTRO_MOVIE_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnIntroMovieEnded, NotificationName.ON_INTRO_MOVIE_ENDED);

        NotificationCenter.Instance.AddObserver(this, OnAppserverWeblinkStarted, NotificationName.ON_APPSERVER_WEBLINK_STARTED);

        NotificationCenter.Instance.AddObserver(this, OnPushTokenChanged, NotificationName.ON_PUSH_TOKEN_CHANGED);

        NotificationCenter.Instance.AddObserver(this, OnLog, NotificationName.ON_LOG);
        
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallPrepare, NotificationName.ON_HTML_PAYWALL_PREPARE);
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallStarted, NotificationName.ON_HTML_PAYWALL_STARTED);
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallEnded, NotificationName.ON_HTML_PAYWALL_ENDED);
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallPaymentRequest, NotificationName.ON_PAYMENT_REQUEST);
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallPaymentButtonClicked, NotificationName.ON_PAYMENT_BUTTON_CLICKED);
        NotificationCenter.Instance.AddObserver(this, OnReportPaywallPayment, NotificationName.ON_PAYMENT);

        NotificationCenter.Instance.AddObserver(this, OnReportGoogleResponseEvent, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE);

        NotificationCenter.Instance.AddObserver(this, OnReportModal, NotificationName.ON_MODAL);

        NotificationCenter.Instance.AddObserver(this, OnMainMenuStandaloneOpened, NotificationName.ON_MAIN_MENU_STANDALONE_OPENED);
        NotificationCenter.Instance.AddObserver(this, OnMainMenuStandaloneClosed, NotificationName.ON_MAIN_MENU_STANDALONE_CLOSED);
        NotificationCenter.Instance.AddObserver(this, OnStandaloneEvent, NotificationName.ON_STANDALONE_EVENT);
        // Unity raises this callback for log messages on the main thread.
        Application.logMessageReceived += HandleLog;

        // Gives the first unpause a starting point, so its timeout counts from startup when no
        // minimize was recorded.
        appMinimizeTimestamp = Utils.GetTimestamp();

        // The FlurryStatisticsAgent is created only when the settings hold a non-empty key; the
        // ConditionalSystem agent below is always added.
        if (!string.IsNullOrEmpty(GameModel.SettingsWrapper.App.FlurryKey))
        {
            statisticAgents.Add(new FlurryStatisticsAgent());
        }

        // Added after the FlurryStatisticsAgent, so it receives each event second.
        statisticAgents.Add(Holder.ConditionalSystem);
        statisticAgents.Add(new BraredexStatisticsAgent(gameObject.AddComponent<BraredexStatisticsStorage>()));
        statisticAgents.Add(gameObject.AddComponent<GoogleAnalyticsAgent>());
        statisticAgents.Add(gameObject.AddComponent<AppsFlyerModule>());
    }

    /// <summary>
    /// The caller's dictionary gets the standard extended values and is then passed to every agent
    /// as the same instance.
    /// </summary>
    private void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams)
    {
        // The timestamp, network, locale and version values are taken at the moment of posting,
        // not when the notification was raised.
        statParams.MergeDerived(ExtendedParamsForInstantEvent());

        foreach (var agent in statisticAgents)
        {
            agent.PostInstantEvent(statEvent, statParams);
        }
    }

    /// <summary>
    /// The order of steps matters: extended values are computed first, while the event's timer
    /// still holds its time from before this state. Saved values from earlier states are merged
    /// next, then the timer changes state, and only then do the agents receive the parameters.
    /// </summary>
    private void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state, Dictionary<StatisticParam, object> statParams)
    {
        // At Start this reads the time since Prepare as the loading time before
        // CheckTimersForTimedEvent resets the timer. For example, Prepare at 0 s and Start at 2.5
        // s give a loading time of 2.5.
        statParams.MergeDerived(ExtendedParamsForTimedEvent(statEvent, state));

        // Brings in values from earlier states that this call does not supply, such as the paywall
        // Source and Group set at Prepare, which Start and End calls send empty.
        if (timedEventStorage.ContainsKey(statEvent))
        {
            statParams.MergeBase(timedEventStorage[statEvent]);
        }

        // Must come after the extended values are read; otherwise a Start would report a loading
        // time of about zero and an End would report no active time once its timer was removed.
        CheckTimersForTimedEvent(statEvent, state);

        // Save or delete extended data for event
        switch (state)
        {
            // The merged dictionary replaces the saved one, so each state adds to what later
            // states and the payment handlers can read back.
            case StatisticTimedEventState.Prepare:
            case StatisticTimedEventState.Start:
            case StatisticTimedEventState.Pause:
            case StatisticTimedEventState.Progress:
                timedEventStorage[statEvent] = statParams;
                break;
            // Clearing the saved values at End means the next run of the same event starts without
            // old parameters.
            case StatisticTimedEventState.End:
                timedEventStorage.Remove(statEvent);
                break;
        }

        // Agents get the dictionary after it is saved in storage, so the saved entry and the
        // posted parameters are one object.
        foreach (var agent in statisticAgents)
        {
            agent.PostTimedEvent(statEvent, state, statParams);
        }
    }

    /// <summary>
    /// Applies the timer rules for one state. Prepare starts a timer only if none exists. Start
    /// restarts the timer from zero, or creates one. Pause stops counting. Progress counts again.
    /// End stops the timer and drops it. Pause and Progress do nothing when no timer exists.
    /// </summary>
    private void CheckTimersForTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state)
    {
        // Start and stop timers
        switch (state)
        {
            // A repeated Prepare keeps the running timer, so the loading time still counts from
            // the first Prepare.
            case StatisticTimedEventState.Prepare:
                if (!timedEventTimers.ContainsKey(statEvent))
                {
                    var timer = new Timer();
                    timer.Start();
                    timedEventTimers[statEvent] = timer;
                }

                break;
            // Reset clears the elapsed time before Start, so active time counts from this Start
            // even when a timer was kept from Prepare or from an earlier session.
            case StatisticTimedEventState.Start:
                if (timedEventTimers.ContainsKey(statEvent))
                {
                    var timer = timedEventTimers[statEvent];
                    timer.Reset();
                    timer.Start();
                }
                else
                {
                    var timer = new Timer();
                    timer.Start();
                    timedEventTimers[statEvent] = timer;
                }
                break;
            // Only the user-level flag is cleared, so a later Progress resumes the count. A system
            // pause from minimizing is tracked apart from this.
            case StatisticTimedEventState.Pause:
                if (timedEventTimers.ContainsKey(statEvent))
                {
                    timedEventTimers[statEvent].Pause();
                }

                break;
            case StatisticTimedEventState.Progress:
                if (timedEventTimers.ContainsKey(statEvent))
                {
                    timedEventTimers[statEvent].Start();
                }
                break;
            // The timer is paused before it is removed, and its elapsed time has already been
            // copied into the End parameters.
            case StatisticTimedEventState.End:
                if (timedEventTimers.ContainsKey(statEvent))
                {
                    timedEventTimers[statEvent].Pause();
                }

                // Remove is called even when no key exists, so an End without a Start is handled
                // the same way.
                timedEventTimers.Remove(statEvent);
                break;
        }
    }

    /// <summary>
    /// Adds start, end, loading and active times to the instant-event values. All durations are in
    /// seconds, and each is 0 when the event has no timer.
    /// </summary>
    private Dictionary<StatisticParam, object> ExtendedParamsForTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state)
    {
        var statParams = ExtendedParamsForInstantEvent();

        switch (state)
        {
            // The start time copies the timestamp of this same call, so the two values match
            // exactly.
            case StatisticTimedEventState.Start:
                statParams[StatisticParam._StartTime] = statParams[StatisticParam._Timestamp];
                // The timer here still counts from Prepare, because the Start reset happens later
                // in PostTimedEvent. With no Prepare it is 0.
                statParams[StatisticParam._LoadingTime] = timedEventTimers.ContainsKey(statEvent)
                                                              ? timedEventTimers[statEvent].Elapsed
                                                              : 0d;
                break;
            case StatisticTimedEventState.End:
                statParams[StatisticParam._EndTime] = statParams[StatisticParam._Timestamp];
                break;
        }

        // Reported for every state. At End it is the total counted time. For example, Start at 0
        // s, Pause at 4 s, Progress at 10 s and End at 13 s give 7.
        statParams[StatisticParam._ActiveTime] = timedEventTimers.ContainsKey(statEvent)
                                                     ? timedEventTimers[statEvent].Elapsed
                                                     : 0d;

        return statParams;
    }

    /// <summary>
    /// Builds a new dictionary on each call, so the values never carry over between events.
    /// </summary>
    private Dictionary<StatisticParam, object> ExtendedParamsForInstantEvent()
    {
        double timestamp = Utils.GetTimestamp();
        int net = 0;

        // Codes the reachability as 0 for not reachable, 1 for carrier data and 2 for a local area
        // network. Any other value keeps the starting 0.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                net = 0;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                net = 1;
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                net = 2;
                break;
        }

        // The locale is the current language's enum name in lower case.
        string locale = Localization.CurrentLanguage.ToString().ToLower();

        return new Dictionary<StatisticParam, object>
        {
            { StatisticParam._Timestamp, timestamp },
            { StatisticParam._Network, net },
            { StatisticParam._Locale, locale },
            { StatisticParam._AppVersion, Application.version }
        };
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it
    /// returns. The wait flags keep expected trips out of the app from being reported as minimize
    /// or unpause.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        // app minimized
        if (pause && !waitForMovieEnd && !waitForParentWebviewClosed && !waitForAppserverWeblinkClosed)
        {
            // This timestamp is only updated on a reported minimize, so a pause skipped for the
            // movie leaves the older timestamp in place, and the next unpause measures from there.
            appMinimizeTimestamp = Utils.GetTimestamp();
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_APP_MINIMIZED);

            // SystemPause stops every open timer while the app is away, and the user-level running
            // state of each timer is kept.
            foreach (var timer in timedEventTimers)
            {
                timer.Value.SystemPause();
            }
        }

        // app unpaused
        if (!pause && !waitForParentWebviewClosed && !waitForAppserverWeblinkClosed)
        {
            // Seconds away from the app. OnAppUnpaused starts a new Session when this is more than
            // 900.
            double timeout = Utils.GetTimestamp() - appMinimizeTimestamp;
            // Each counted resume switches the app back to full screen.
            Screen.fullScreen = true;
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_APP_UNPAUSED, new NotificationArgsUnpause(timeout));

            foreach (var timer in timedEventTimers)
            {
                timer.Value.SystemResume();
            }
        }

        // check for parent webview closed, because parent webview was open from background
        // and close in background
        if (!pause)
        {
            // These flags are cleared on every resume, so each one only covers a single trip out
            // of the app. That is why the checks above, which still read the old values, come
            // first.
            waitForAppserverWeblinkClosed = false;
            waitForMovieEnd = false;
            // A true flag here also blocked the unpause reporting above, so the resume is reported
            // instead through ON_PARENT_CORNER_ENDED.
            if (waitForParentWebviewClosed)
            {
                waitForParentWebviewClosed = false;
                NotificationCenter.Instance.PostNotification(this, NotificationName.ON_PARENT_CORNER_ENDED);
            }
        }
    }
    
    /// <summary>
    /// Sets the log filter level and passes the settings on. Missing args give a default
    /// ReportSettings, so the agents are still configured.
    /// </summary>
    private void OnReportSettingsReceived(Notification notification)
    {
        NotificationArgsReportSettings args = notification.GetArgs<NotificationArgsReportSettings>();
        ReportSettings reportSettings = args != null ? args.reportSettings : new ReportSettings();
        // Values above 4 become All and negative values become None. Values 0 to 4 are cast
        // straight to LogLevels, so they must keep matching that enum's numbering.
        if (reportSettings.logLevel > 4)
        {
            currentLogLevel = LogLevels.All;
        }
        else if (reportSettings.logLevel < 0)
        {
            currentLogLevel = LogLevels.None;
        }
        else
        {
            currentLogLevel = (LogLevels)reportSettings.logLevel;
        }

        // Only agents that also implement IStatisticsAgent accept report settings; the others are
        // skipped.
        foreach (var agent in statisticAgents)
        {
            var statisticAgent = agent as IStatisticsAgent;
            if (statisticAgent != null)
            {
                statisticAgent.ApplyReportSettings(reportSettings);
            }
        }
    }

    /// <summary>
    /// Only errors and exceptions outside the editor are reported from here. The stack trace comes
    /// from new StackTrace taken on the calling thread, and the trace parameter is not used.
    /// </summary>
    public void HandleLog(string text, string notWorkingStackTrace, LogType logType)
    {
        // Warnings, plain logs and asserts never pass this check, whatever the remote log level
        // says.
        bool shouldHandle = logType == LogType.Error || logType == LogType.Exception;
        shouldHandle &= !Application.isEditor;

        if (shouldHandle)
        {
            // The trace starts inside this handler, so its top frames belong to the report path
            // rather than to the code that logged.
            var originalStackTrace = new StackTrace();
            PostLogEvent(text, logType, originalStackTrace.ToString());
        }
    }

    /// <summary>
    /// Lets other code report a log event of any type through ON_LOG. The remote level in
    /// CheckValidLogType still filters it; args that are missing are ignored.
    /// </summary>
    public void OnLog(Notification notification)
    {
        var args = notification.GetArgs<NotificationArgsLog>();
        if (args != null)
        {
            var originalStackTrace = new StackTrace();
            PostLogEvent(args.message, args.type, originalStackTrace.ToString());
        }
    }

    /// <summary>
    /// A loading screen is pushed onto the screen stack; nothing shown here pops it.
    /// </summary>
    private void OnLoadingStarted(Notification notification)
    {
        collector.PushScreen("loading", true);
    }

    /// <summary>
    /// Logs that fail the level check are dropped before any dictionary is built. The message is
    /// sent as both Name and Description.
    /// </summary>
    private void PostLogEvent(string p, LogType logType, string stackTrace)
    {
        // The filter runs here, so HandleLog and OnLog both follow the remotely set level.
        if (!CheckValidLogType(logType))
        {
            return;
        }

        // Details is always empty for log events; the call stack holds the trace.
        var statParams = new Dictionary<StatisticParam, object>
        {
            { StatisticParam.Name, p },
            { StatisticParam.Description, p },
            { StatisticParam.Details, string.Empty },
            { StatisticParam.CallStack, stackTrace }
        };

        PostInstantEvent(StatisticEventForLogType(logType), statParams);
    }

    /// <summary>
    /// Reports a content dispatch. When args are missing, the event is still sent with only the
    /// extended values.
    /// </summary>
    private void OnDispatch(Notification notification)
    {
        var args = notification.GetArgs<NotificationArgsDispatch>();
        // The launch type is sent lower-cased, and the other args fields are sent as they are.
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {
            { StatisticParam.Type, args.dispatchType },
            { StatisticParam.LaunchType, args.launchType.ToString().ToLower() },
            { StatisticParam.Version, args.contentVersion },
            { StatisticParam.PreviousVersion, args.prevContentVersion },
            { StatisticParam.Error, args.error }
        };
        PostInstantEvent(StatisticInstantEvent.Dispatch, statParams);
    }

    /// <summary>
    /// Reports a change in the player's A/B test assignment. User init time and time offset are
    /// sent with it so the change can be placed in time.
    /// </summary>
    private void OnABTestChanged(Notification notification)
    {
        var args = notification.GetArgs<NotificationArgsABTests>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Details, args.abTests },
            { StatisticParam.InitTime, GameModel.Player.UserInitTime },
            { StatisticParam.TimeOffset, Utils.GetTimeOffset() }
        };

        PostInstantEvent(StatisticInstantEvent.ABTestChange, statParams);
    }

    /// <summary>
    /// Reports what happened since the last minimize and then starts the count again. This runs
    /// from the ON_APP_MINIMIZED notification that OnApplicationPause posts.
    /// </summary>
    private void OnAppMinimized(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>
        {
            { StatisticParam.CardsStarted, collector.CardsStartedCount },
            { StatisticParam.CardsEnded, collector.CardsEndedCount },
            { StatisticParam.LevelsStarted, collector.LevelsStartedCount },
            { StatisticParam.LevelsEnded, collector.LevelsEndedCount },
            { StatisticParam.Scene, collector.CurrentScreen }
        };

        PostInstantEvent(StatisticInstantEvent.AppMinimize, statParams);

        // The reset comes after posting, so every minimize event reports only the span since the
        // one before.
        collector.CardsStartedCount = 0;
        collector.CardsEndedCount = 0;
        collector.LevelsStartedCount = 0;
        collector.LevelsEndedCount = 0;
    }


    /// <summary>
    /// Sends the current and previous language enums as they are, not converted to strings the way
    /// the extended locale is.
    /// </summary>
    private void OnLanguageSwitched(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>
        {
            { StatisticParam.Version, Localization.CurrentLanguage },
            { StatisticParam.PreviousVersion, Localization.PreviousLanguage },
        };

        PostInstantEvent(StatisticInstantEvent.LocaleSwitch, statParams);
    }

    /// <summary>
    /// The registration id comes from the "pushRegistration" player preference; it is an empty
    /// string if that preference was never set.
    /// </summary>
    private void OnPushTokenChanged(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>
        {
            { 
                StatisticParam.Details, new Dictionary<string, object>
                {
                    { "server", "VelneZo" },
                    { "deviceId", PlayerPrefs.GetString("pushRegistration") }
                }
            },
            { StatisticParam.InitTime, GameModel.Player.UserInitTime },
            { StatisticParam.TimeOffset, Utils.GetTimeOffset() }
        };
        PostInstantEvent(StatisticInstantEvent.PushTokenChange, statParams);
    }

    /// <summary>
    /// Reports an outgoing web link and then marks the coming background trip as expected.
    /// </summary>
    private void OnAppserverWeblinkStarted(Notification notification)
    {
        NotificationArgsWebLink args = notification.GetArgs<NotificationArgsWebLink>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Url, args.url }
        };

        PostInstantEvent(StatisticInstantEvent.WebLinkOpen, statParams);

        // Set after posting, so the next pause is not reported as a minimize and the unpause after
        // it does not time out the session.
        waitForAppserverWeblinkClosed = true;
    }

    /// <summary>
    /// Source and Group come from the saved Paywall parameters that OnReportPaywallPrepare stores.
    /// When no paywall is open, both are "Unknown".
    /// </summary>
    void OnReportPaywallPaymentRequest(Notification notification)
    {
        // Reads the stored dictionary directly without changing it; only PostTimedEvent writes to
        // the storage.
        var storedStatParams = timedEventStorage.ContainsKey(StatisticTimedEvent.Paywall) ?
            timedEventStorage[StatisticTimedEvent.Paywall] : new Dictionary<StatisticParam, object>();

        NotificationArgsPayment args = notification.GetArgs<NotificationArgsPayment>();
        // The product type is sent as its enum name. When args are missing, the empty dictionary
        // also drops Source and Group.
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Id, args.productId },
            { StatisticParam.Type, args.productType.ToString() },
            { StatisticParam.Source, storedStatParams.ContainsKey(StatisticParam.Source) ? storedStatParams[StatisticParam.Source] : "Unknown" },
            { StatisticParam.Group, storedStatParams.ContainsKey(StatisticParam.Group) ? storedStatParams[StatisticParam.Group] : "Unknown" }
        };

        PostInstantEvent(StatisticInstantEvent.PaymentRequest, statParams);
    }

    /// <summary>
    /// Same building rule as the payment request, posted as a button click.
    /// </summary>
    void OnReportPaywallPaymentButtonClicked(Notification notification)
    {
        var storedStatParams = timedEventStorage.ContainsKey(StatisticTimedEvent.Paywall) ?
            timedEventStorage[StatisticTimedEvent.Paywall] : new Dictionary<StatisticParam, object>();

        NotificationArgsPayment args = notification.GetArgs<NotificationArgsPayment>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Id, args.productId },
            { StatisticParam.Type, args.productType.ToString() },
            { StatisticParam.Source, storedStatParams.ContainsKey(StatisticParam.Source) ? storedStatParams[StatisticParam.Source] : "Unknown" },
            { StatisticParam.Group, storedStatParams.ContainsKey(StatisticParam.Group) ? storedStatParams[StatisticParam.Group] : "Unknown" }
        };

        PostInstantEvent(StatisticInstantEvent.PaymentButtonClick, statParams);
    }

    /// <summary>
    /// Adds the payment state, sent as its enum name, to the paywall-linked product fields.
    /// </summary>
    void OnReportPaywallPayment(Notification notification)
    {
        var storedStatParams = timedEventStorage.ContainsKey(StatisticTimedEvent.Paywall) ?
            timedEventStorage[StatisticTimedEvent.Paywall] : new Dictionary<StatisticParam, object>();

        NotificationArgsPayment args = notification.GetArgs<NotificationArgsPayment>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Id, args.productId },
            { StatisticParam.Type, args.productType.ToString() },
            { StatisticParam.State, args.state.ToString() },
            { StatisticParam.Source, storedStatParams.ContainsKey(StatisticParam.Source) ? storedStatParams[StatisticParam.Source] : "Unknown" },
            { StatisticParam.Group, storedStatParams.ContainsKey(StatisticParam.Group) ? storedStatParams[StatisticParam.Group] : "Unknown" }
        };

        PostInstantEvent(StatisticInstantEvent.Payment, statParams);
    }

    /// <summary>
    /// Reports a purchase response with its validity, error text and code, and product details. It
    /// is tied to the open paywall in the same way as the payment events.
    /// </summary>
    void OnReportGoogleResponseEvent(Notification notification)
    {
        var storedStatParams = timedEventStorage.ContainsKey(StatisticTimedEvent.Paywall) ?
            timedEventStorage[StatisticTimedEvent.Paywall] : new Dictionary<StatisticParam, object>();

        NotificationArgsGooglePurchase args = notification.GetArgs<NotificationArgsGooglePurchase>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Type, args.type },
            { StatisticParam.Success, args.isValid },
            { StatisticParam.Error, args.errorMessage },
            { StatisticParam.ErrorCode, args.errorCode },
            { StatisticParam.Details, args.product },
            { StatisticParam.Source, storedStatParams.ContainsKey(StatisticParam.Source) ? storedStatParams[StatisticParam.Source] : "Unknown" },
            { StatisticParam.Group, storedStatParams.ContainsKey(StatisticParam.Group) ? storedStatParams[StatisticParam.Group] : "Unknown" }
        };

        PostInstantEvent(StatisticInstantEvent.GooglePurchaseResponse, statParams);
    }

    /// <summary>
    /// One event covers both opening and closing, told apart by the State flag.
    /// </summary>
    void OnReportModal(Notification notification)
    {
        NotificationArgsModalReporting args = notification.GetArgs<NotificationArgsModalReporting>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>
        {        
            { StatisticParam.Type, args.modalType },
            { StatisticParam.State, args.isOpen }
        };

        PostInstantEvent(StatisticInstantEvent.Modal, statParams);
    }

    /// <summary>
    /// Sent with only the extended values.
    /// </summary>
    void OnInit(Notification obj)
    {
        PostInstantEvent(StatisticInstantEvent.Init, new Dictionary<StatisticParam, object>());
    }

    void OnLanguageLoadingFaled(Notification obj)
    {
        PostInstantEvent(StatisticInstantEvent.LanguageLoadingFailed, new Dictionary<StatisticParam, object>());
    }

    /// <summary>
    /// Decides whether a log type passes the current level. For example, at Exceptions an Error is
    /// dropped, but Exception and Assert pass because neither is excluded.
    /// </summary>
    private bool CheckValidLogType(LogType logType)
    {
        switch (currentLogLevel)
        {
            case LogLevels.None:
                return false;
            // Exception and Assert pass; Error, Warning and Log are dropped.
            case LogLevels.Exceptions:
                return !(logType == LogType.Error || logType == LogType.Warning || logType == LogType.Log);
            case LogLevels.ExceptionsErrors:
                return !(logType == LogType.Warning || logType == LogType.Log);
            case LogLevels.ExceptionsErrorsWarnings:
                return logType != LogType.Log;
            case LogLevels.All:
            default:
                return true;
        }
    }

    /// <summary>
    /// Maps a log type to an event. Both Assert and Exception are reported as crashes.
    /// </summary>
    private StatisticInstantEvent StatisticEventForLogType(LogType logType)
    {
        switch (logType)
        {
            case LogType.Error:
                return StatisticInstantEvent.LogError;
            case LogType.Assert:
                return StatisticInstantEvent.LogCrash;
            case LogType.Warning:
                return StatisticInstantEvent.LogWarning;
            case LogType.Log:
                return StatisticInstantEvent.LogInfo;
            case LogType.Exception:
                return StatisticInstantEvent.LogCrash;
            // Log types not listed here throw, and the exception leaves PostLogEvent.
            default:
                throw new ArgumentOutOfRangeException("logType");
        }
    }

    /// <summary>
    /// Starts the Session timed event when the app launches, with launch type, time zone offset and
    /// screen metrics.
    /// </summary>
    private void OnAppStarted(Notification notification)
    {
        // The offset is in seconds, for example 10800 for UTC+3; the resolution is the current
        // screen mode, not the window size.
        var statParams = new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.Type, GameModel.LaunchType.ToString().ToLower()},
            {StatisticParam.Offset, DateTimeOffset.Now.Offset.TotalSeconds},
            {StatisticParam.ScreenWidth, Screen.currentResolution.width},
            {StatisticParam.ScreenHeight, Screen.currentResolution.height},
            {StatisticParam.ScreenDpi, Screen.dpi}
        };

        string messageId;
        // When the launch came from a push message, Details records its message id.
        if (Velnezo.GoogleCloudMessage.GoogleCloudWrapper.Instance.IsStartFromPush(out messageId))
        {
            // Start from push notification
            statParams.Add(StatisticParam.Details, new Dictionary<string, string>
            {
                { "type", "push" },
                { "messageId", messageId }
            });
        }

        // Session has no Prepare, so Start creates its timer and the loading time is 0.
        PostTimedEvent(StatisticTimedEvent.Session, StatisticTimedEventState.Start, statParams);
    }

    /// <summary>
    /// After more than 900 seconds away, a new Session Start is posted, which sets the running
    /// Session timer back to zero.
    /// </summary>
    private void OnAppUnpaused(Notification notification)
    {
        var args = notification.GetArgs<NotificationArgsUnpause>();
        // 15 minutes in secs
        if (args != null && args.timeout > 900)
        {
            var statParams = new Dictionary<StatisticParam, object>()
            {
                {StatisticParam.Type, "timeout" },
                {StatisticParam.Offset, DateTimeOffset.Now.Offset.TotalSeconds},
                {StatisticParam.ScreenWidth, Screen.currentResolution.width},
                {StatisticParam.ScreenHeight, Screen.currentResolution.height},
                {StatisticParam.ScreenDpi, Screen.dpi}
            };
            PostTimedEvent(StatisticTimedEvent.Session, StatisticTimedEventState.Start, statParams);
        }
    }

    /// <summary>
    /// The map Prepare starts the timer whose time up to ON_MAP_START is reported as loading time.
    /// </summary>
    private void OnMapPrepare(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Map, StatisticTimedEventState.Prepare, statParams);
    }

    /// <summary>
    /// Pushes the map screen before the Start is posted.
    /// </summary>
    private void OnMapOpened(Notification notification)
    {
        collector.PushScreen("map", true);
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Map, StatisticTimedEventState.Start, statParams);
    }

    private void OnMapClosed(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Map, StatisticTimedEventState.End, statParams);
    }

    /// <summary>
    /// Pushes a screen that OnSecureClosed pops. Both send the modal's state, source and
    /// destination.
    /// </summary>
    private void OnSecureOpened(Notification notification)
    {
        collector.PushScreen("secure", false);

        var args = notification.GetArgs<NotificationArgsModal>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.State, args.state},
            {StatisticParam.Source, args.source},
            {StatisticParam.Destination, args.destination}
        };

        PostTimedEvent(StatisticTimedEvent.SecureModal, StatisticTimedEventState.Start, statParams);
    }

    /// <summary>
    /// The End is posted before the pop, so the collector still holds the secure screen while the
    /// agents run.
    /// </summary>
    private void OnSecureClosed(Notification notification)
    {
        var args = notification.GetArgs<NotificationArgsModal>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.State, args.state},
            {StatisticParam.Source, args.source},
            {StatisticParam.Destination, args.destination}
        };

        PostTimedEvent(StatisticTimedEvent.SecureModal, StatisticTimedEventState.End, statParams);
        
        collector.PopScreen();
    }

    private void OnSettingsOpened(Notification notification)
    {
        collector.PushScreen("settings", false);
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.SettingsModal, StatisticTimedEventState.Start, statParams);
    }

    private void OnSettingsClosed(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.SettingsModal, StatisticTimedEventState.End, statParams);

        collector.PopScreen();
    }

    /// <summary>
    /// Setting the wait flag stops a pause during the movie from being reported as a minimize.
    /// </summary>
    private void OnIntroMovieStarted(Notification notification)
    {
        collector.PushScreen("introMovie", false);
        waitForMovieEnd = true;
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.IntroMovie, StatisticTimedEventState.Start, statParams);
    }

    private void OnIntroMovieEnded(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.IntroMovie, StatisticTimedEventState.End, statParams);

        collector.PopScreen();
    }

    /// <summary>
    /// Starts the level timer, so the time until OnLevelStarted is reported as loading time.
    /// </summary>
    private void OnLevelPrepare(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Level, StatisticTimedEventState.Prepare, statParams);
    }

    /// <summary>
    /// Counts the level and pushes its screen. The level start parameters name the course, chapter
    /// and level, with the card count.
    /// </summary>
    private void OnLevelStarted(Notification notification)
    {
        collector.PushScreen("level", true);
        collector.LevelsStartedCount++;

        var currentLevel = LevelLogic.Instance.currentLevel;
        // Points 0 and Stars -1 fill the score fields at Start; the real values are sent at End.
        var statParams = new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.CourseId, GameModel.Map.course.id},
            {StatisticParam.ChapterId, GameModel.Map.course.GetChapterByLevelId(currentLevel.id).id},
            {StatisticParam.LevelId, currentLevel.id},
            {StatisticParam.Points, 0},
            {StatisticParam.Stars, -1},
            {StatisticParam.Count, currentLevel.cards.Count},
            {StatisticParam.Continuous, currentLevel.IsContinuous()}
        };

        PostTimedEvent(StatisticTimedEvent.Level, StatisticTimedEventState.Start, statParams);
    }

    /// <summary>
    /// Reports the level result and closes the Level event, then counts it and pops the level
    /// screen that OnLevelStarted pushed.
    /// </summary>
    private void OnLevelEnded(Notification notification)
    {
        var currentLevel = LevelLogic.Instance.currentLevel;

        // A missing completion response counts as Failed and is reported as "failure".
        bool levelComplete = GameModel.Player.LevelCompleteResponse != null;
        LevelCompleteType levelState = levelComplete ? GameModel.Player.LevelCompleteResponse.type : LevelCompleteType.Failed;

        if (levelComplete)
        {
            // The passed-level count is kept in player preferences across sessions and goes up by
            // one for each completed level.
            PlayerPrefs.SetInt("LevelPassedCount", PlayerPrefs.GetInt("LevelPassedCount", 0) + 1);
        }

        string levelStateStr = string.Empty;
        // First-time completion is reported as "success", and both Success and Complete are
        // reported as "complete".
        switch (levelState)
        {
            case LevelCompleteType.FirstTimeComplete:
                levelStateStr = "success";
                break;
            case LevelCompleteType.Success:
            case LevelCompleteType.Complete:
                levelStateStr = "complete";
                break;
            case LevelCompleteType.Failed:
                levelStateStr = "failure";
                break;
        }

        // When args are missing, the whole parameter set is empty, and the level state worked out
        // above is not sent.
        var args = notification.GetArgs<NotificationArgsLevelEnd>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.CourseId, GameModel.Map.course.id},
            {StatisticParam.ChapterId, GameModel.Map.course.GetChapterByLevelId(currentLevel.id).id},
            {StatisticParam.LevelId, currentLevel.id},
            {StatisticParam.Points, LevelLogic.Instance.CalculatePointsForLevel()},
            {StatisticParam.Stars, args.stars},
            {StatisticParam.Count, currentLevel.cards.Count},
            {StatisticParam.CardsEnded, LevelLogic.Instance.CountPlayedCards()},
            {StatisticParam.State, levelStateStr}, // for usual level success or failure
            {StatisticParam.Continuous, currentLevel.IsContinuous()}
       };

        // Posted before the counter and the screen pop, so the agents still see the level screen.
        PostTimedEvent(StatisticTimedEvent.Level, StatisticTimedEventState.End, statParams);

        collector.LevelsEndedCount++;
        collector.PopScreen();
    }

    /// <summary>
    /// Card Prepare starts the timer used for the card's loading time.
    /// </summary>
    private void OnCardPrepare(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Prepare, statParams);
    }

    /// <summary>
    /// Reads the current card from LevelLogic's CurrentCardNumber index into the current level's
    /// cards.
    /// </summary>
    private void OnCardStarted(Notification notification)
    {
        collector.CardsStartedCount++;

        var currentLevel = LevelLogic.Instance.currentLevel;
        var statParams = new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.CourseId, GameModel.Map.course.id},
            {StatisticParam.ChapterId, GameModel.Map.course.GetChapterByLevelId(currentLevel.id).id},
            {StatisticParam.LevelId, currentLevel.id},
            {StatisticParam.CardId, currentLevel.cards[LevelLogic.Instance.CurrentCardNumber].id},
            {StatisticParam.Index, LevelLogic.Instance.CurrentCardNumber},
            {StatisticParam.Points, 0},
            {StatisticParam.Continuous, currentLevel.cards[LevelLogic.Instance.CurrentCardNumber].isContinuousCard}
        };

        // Start restarts the card timer from zero and saves the card's parameters for its later
        // states.
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Start, statParams);
        // Posted straight after Start, so the card timer does not count until a Resume posts
        // Progress.
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Pause, new Dictionary<StatisticParam, object>());
    }

    /// <summary>
    /// Progress starts the card timer again after a pause.
    /// </summary>
    private void OnCardResume(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Progress, statParams);
    }

    private void OnCardPause(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Pause, statParams);
    }

    /// <summary>
    /// Reports how the card ended as a Progress state, which also starts the card timer again until
    /// OnCardClosed ends it.
    /// </summary>
    private void OnCardEnded(Notification notification)
    {
        // "done" and false are the values used when args are missing or the state is not listed
        // below.
        string reason = "done";
        bool success = false;

        var args = notification.GetArgs<NotificationArgsCardEnd>();
        if (args != null)
        {
            switch (args.state)
            {
                case CardEndStates.Reload:
                    reason = "restart";
                    break;
                case CardEndStates.ClickFail:
                case CardEndStates.AutoFail:
                    reason = "autoRestart";
                    break;
                case CardEndStates.ClickSuccess:
                case CardEndStates.AutoSuccess:
                    reason = "done";
                    break;
                case CardEndStates.SkipOnPause:
                case CardEndStates.SkipSuccess:
                case CardEndStates.SkipFail:
                    reason = "skipped";
                    break;
                case CardEndStates.Exit:
                    reason = "exit";
                    break;
            }

            // Success is true only for the three success states. A skip can still count as a
            // success through SkipSuccess.
            success = args.state == CardEndStates.SkipSuccess ||
                      args.state == CardEndStates.AutoSuccess ||
                      args.state == CardEndStates.ClickSuccess;
        }

        // With args missing, the empty dictionary drops both reason and success.
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.State, reason }, // for cards
            {StatisticParam.Success, success }
        };

        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.Progress, statParams);
    }

    /// <summary>
    /// Closes the card's timed event with its final score and tutorial use, and counts it as ended
    /// for the minimize summary.
    /// </summary>
    private void OnCardClosed(Notification notification)
    {
        var currentLevel = LevelLogic.Instance.currentLevel;
        var currentCard = currentLevel.cards[LevelLogic.Instance.CurrentCardNumber];
        // The score comes from LevelLogic's scores at the same index as the card, so both lists
        // must line up.
        var statParams = new Dictionary<StatisticParam, object>()
        {
            {StatisticParam.CourseId, GameModel.Map.course.id},
            {StatisticParam.ChapterId, GameModel.Map.course.GetChapterByLevelId(currentLevel.id).id},
            {StatisticParam.LevelId, currentLevel.id},
            {StatisticParam.CardId, currentCard.id},
            {StatisticParam.Index, LevelLogic.Instance.CurrentCardNumber},
            {StatisticParam.Points, LevelLogic.Instance.scores[LevelLogic.Instance.CurrentCardNumber].currentScore},
            {StatisticParam.Help, currentCard.isTutorialUsed},
            {StatisticParam.Continuous, currentCard.isContinuousCard}
        };
        PostTimedEvent(StatisticTimedEvent.Card, StatisticTimedEventState.End, statParams);

        collector.CardsEndedCount++;
    }

    /// <summary>
    /// The source and group saved here stay in storage until the paywall ends, and the payment
    /// handlers read them from there.
    /// </summary>
    void OnReportPaywallPrepare(Notification notification)
    {
        NotificationArgsPaywall args = notification.GetArgs<NotificationArgsPaywall>();
        // Enum names have their first letter lowered; for example MainMenu becomes "mainMenu".
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {
            { StatisticParam.Source, EnumToStringAnLowerFirstChar(args.source) },
            { StatisticParam.Group, EnumToStringAnLowerFirstChar(args.type) }
        };
        PostTimedEvent(StatisticTimedEvent.Paywall, StatisticTimedEventState.Prepare, statParams);
    }

    /// <summary>
    /// Lowers only the first character and keeps the rest of the name as it is.
    /// </summary>
    private string EnumToStringAnLowerFirstChar(Enum source)
    {
        string enumStr = source.ToString();

        if (enumStr.Length > 0)
        {
            char firstChar = enumStr[0];
            enumStr = enumStr.Substring(1, enumStr.Length - 1);
            firstChar = char.ToLower(firstChar);
            enumStr = firstChar + enumStr;
        }
        else
        {
            enumStr = enumStr.ToLower();
        }

        return enumStr;
    }

    /// <summary>
    /// Pushes the paywall screen that OnReportPaywallEnded pops after posting End.
    /// </summary>
    void OnReportPaywallStarted(Notification notification)
    {
        #region screen
        collector.PushScreen("paywall", true);
        #endregion

        var statParams = new Dictionary<StatisticParam, object>();

        PostTimedEvent(StatisticTimedEvent.Paywall, StatisticTimedEventState.Start, statParams);
    }

    /// <summary>
    /// The End also clears the saved Source and Group, so later payment events report "Unknown".
    /// </summary>
    void OnReportPaywallEnded(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();

        PostTimedEvent(StatisticTimedEvent.Paywall, StatisticTimedEventState.End, statParams);

        collector.PopScreen();
    }

    /// <summary>
    /// Times the standalone main menu and reports only the extended values.
    /// </summary>
    void OnMainMenuStandaloneOpened(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();

        PostTimedEvent(StatisticTimedEvent.MainMenuStandalone, StatisticTimedEventState.Start, statParams);
    }

    void OnMainMenuStandaloneClosed(Notification notification)
    {
        var statParams = new Dictionary<StatisticParam, object>();

        PostTimedEvent(StatisticTimedEvent.MainMenuStandalone, StatisticTimedEventState.End, statParams);
    }

    /// <summary>
    /// Reports a standalone action as an instant event. The action is sent under Success and the
    /// active time under CardTime.
    /// </summary>
    void OnStandaloneEvent(Notification notification)
    {
        NotificationArgsStandaloneEvent args = notification.GetArgs<NotificationArgsStandaloneEvent>();
        var statParams = args == null ? new Dictionary<StatisticParam, object>() : new Dictionary<StatisticParam, object>()
        {        
            { StatisticParam.Name, args.name },
            { StatisticParam.Type, args.type },
            { StatisticParam.Success, args.action },
            { StatisticParam.CardTime, args.activeTime }
        };

        PostInstantEvent(StatisticInstantEvent.StandaloneAction, statParams);
    }

    /// <summary>
    /// A stopwatch that runs only while both the user-level and the system-level flag are set, so
    /// time in the background never counts.
    /// </summary>
    private class Timer
    {
        /// <summary>
        /// Set by Start and cleared by Pause and Reset.
        /// </summary>
        bool isRunning;

        readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Starts true, so a new timer runs as soon as Start is called.
        /// </summary>
        bool isSystemRunning = true;

        /// <summary>
        /// Whole milliseconds converted to seconds; for example, 2500 ms gives 2.5.
        /// </summary>
        public double Elapsed
        {
            get
            {
                return stopwatch.ElapsedMilliseconds / 1000.0;
            }
        }

        /// <summary>
        /// Brings the stopwatch in line with both flags. For example, Start at 0 s, SystemPause at
        /// 3 s, SystemResume at 10 s and Pause at 12 s give an Elapsed of 5.
        /// </summary>
        void CheckState(bool reset = false)
        {
            var isActive = isRunning && isSystemRunning;

            if (reset)
            {
                stopwatch.Reset();
            }

            // The IsRunning checks keep a repeated Start or Stop from changing the stopwatch.
            if (isActive && !stopwatch.IsRunning)
            {
                stopwatch.Start();
            }
            else if (!isActive && stopwatch.IsRunning)
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// The timer ends up stopped at zero; Start must be called for it to count again.
        /// </summary>
        public void Reset()
        {
            isRunning = false;
            CheckState(true);
        }

        /// <summary>
        /// Resumes counting without clearing it, unless the app is in the background.
        /// </summary>
        public void Start()
        {
            isRunning = true;
            CheckState();
        }

        /// <summary>
        /// Keeps the elapsed time, so a later Start goes on from the same total.
        /// </summary>
        public void Pause()
        {
            isRunning = false;
            CheckState();
        }

        /// <summary>
        /// Stops counting while the app is in the background, and the user-level state is left as
        /// it was.
        /// </summary>
        public void SystemPause()
        {
            isSystemRunning = false;
            CheckState();
        }

        /// <summary>
        /// Counting goes on only if the timer was running before the app left.
        /// </summary>
        public void SystemResume()
        {
            isSystemRunning = true;
            CheckState();
        }
    }
}
