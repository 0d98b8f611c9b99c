/*
 * Translates the game's statistics events into Flurry analytics calls through an Android Flurry
 * wrapper. The constructor builds two lookup tables once: one from instant events, and one from
 * timed events and their state, to Flurry event descriptions. It then starts the Flurry session
 * and sets the user id. Each Post call looks up its description, drops the event if there is no
 * entry, and hands it to LogFlurryEvent. LogFlurryEvent renames the parameters through MapParams
 * and picks the plain, timed-start or end-timed wrapper call from the description's event type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class FlurryStatisticsAgent : IBaseStatisticsAgent {
    /// <summary>
    /// Holds the Flurry event name, the wrapper call to make, and an optional map from Flurry
    /// parameter names to game StatisticParam keys; instances are built only inside the two filter
    /// tables and never change.
    /// </summary>
    private class FlurryEventDescription {
        public readonly string name;
        public readonly FlurryEventType eventType;
        public readonly Dictionary<string, StatisticParam> link;

        /// <summary>
        /// Flurry parameter names whose numeric values are shortened to at most one decimal place;
        /// filled once by the static constructor and shared by every description.
        /// </summary>
        static private readonly HashSet<string> TimeFormatingKeys;

        public FlurryEventDescription(string name, FlurryEventType eventType, Dictionary<string, StatisticParam> link = null) {
            this.name = name;
            this.eventType = eventType;
            this.link = link;
        }

        static FlurryEventDescription() {
            TimeFormatingKeys = new HashSet<string> {"time", "activeTime", "loadingTime"};
        }

        /// <summary>
        /// Returns Flurry parameter names paired with string values, or null when there is nothing
        /// to send, in which case LogFlurryEvent uses the overload without parameters.
        /// </summary>
        public Dictionary<string, string> MapParams(Dictionary<StatisticParam, object> statParams) {
            // A description without a link never sends parameters, even when the caller supplies
            // some; a null statParams gives the same result.
            if (link == null || statParams == null) return null;

            // Each value of the returned pairs is turned into a string with ToString, so values of
            // any type end up as text.
            var paramsStringValues = link.Link(statParams);
            var resultDictionary = new Dictionary<string, string>();

            foreach (var paramsPair in paramsStringValues) {
                string stringValue = paramsPair.Value.ToString();

                double timeValue;
                // Only values that parse as double are reformatted; for example 12.345 under
                // "loadingTime" becomes "12.3" and 5.0 becomes "5", while a non-numeric value is
                // kept as is.
                if (TimeFormatingKeys.Contains(paramsPair.Key) && double.TryParse(stringValue, out timeValue)) {
                    stringValue = String.Format("{0:0.#}", timeValue);
                }
                // Indexer assignment means a repeated key overwrites the earlier value instead of
                // throwing.
                resultDictionary[paramsPair.Key] = stringValue;
            }

            return resultDictionary;
        }
    }

    /// <summary>
    /// Selects which wrapper call LogFlurryEvent makes for a description.
    /// </summary>
    private enum FlurryEventType {
        Instant,
        TimedStart,
        TimedEnd
    }

    /// <summary>
    /// When true, LogFlurryEvent also writes each sent event and its parameters to the Unity log.
    /// </summary>
    private bool debugLogging = false;
    private readonly Analytics.IFlurry flurryWrapper;

    /// <summary>
    /// Game instant events that have a Flurry counterpart; any event without an entry is silently
    /// ignored.
    /// </summary>
    private Dictionary<StatisticInstantEvent, FlurryEventDescription> instantEventsFilter;
    /// <summary>
    /// Two levels of lookup: the timed event first, then its state; an event or state without an
    /// entry is silently ignored.
    /// </summary>
    private Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, FlurryEventDescription>> timedEventsFilter;

    /// <summary>
    /// The tables are built before the session starts, and the continue-session timeout is set
    /// before onStartSession so it applies to that session.
    /// </summary>
    public FlurryStatisticsAgent() {
        instantEventsFilter = InstantEventsFilter();
        timedEventsFilter = TimedEventsFilter();

        flurryWrapper = new Analytics.FlurryAndroidWrapper();

        // 900000 milliseconds is 15 minutes.
        flurryWrapper.setContinueSessionMillis(900000L);
        flurryWrapper.onStartSession(GameModel.SettingsWrapper.App.FlurryKey, false, true);
        
        flurryWrapper.setUserID(GameModel.Player.deviceId);
    }

    public void PostInstantEvent(StatisticInstantEvent statEvent, Dictionary<StatisticParam, object> statParams) {
        if (instantEventsFilter.ContainsKey(statEvent)) {
            var flurryEvent = instantEventsFilter[statEvent];
            LogFlurryEvent(flurryEvent, statParams);
        }
    }

    /// <summary>
    /// Both the event and the requested state must be mapped; for example, Session has only a Start
    /// entry, so a Session End is dropped.
    /// </summary>
    public void PostTimedEvent(StatisticTimedEvent statEvent, StatisticTimedEventState state,
        Dictionary<StatisticParam, object> statParams) {
        if (timedEventsFilter.ContainsKey(statEvent)) {
            var states = timedEventsFilter[statEvent];
            if (states.ContainsKey(state)) {
                var flurryEvent = states[state];
                LogFlurryEvent(flurryEvent, statParams);
            }
        }
    }

    /// <summary>
    /// Builds the parameters first so the same mapped dictionary is sent and, when enabled, logged.
    /// </summary>
    private void LogFlurryEvent(FlurryEventDescription flurryEvent, Dictionary<StatisticParam, object> statParams) {
        var flurryEventParams = flurryEvent.MapParams(statParams);
        switch (flurryEvent.eventType) {
            case FlurryEventType.Instant:
                if (flurryEventParams != null) flurryWrapper.logEvent(flurryEvent.name, flurryEventParams);
                else flurryWrapper.logEvent(flurryEvent.name);
                break;
            // The trailing true marks the event as timed, so Flurry waits for a matching
            // endTimedEvent with the same name.
            case FlurryEventType.TimedStart:
                if (flurryEventParams != null) flurryWrapper.logEvent(flurryEvent.name, flurryEventParams, true);
                else flurryWrapper.logEvent(flurryEvent.name, true);
                break;
            // Ends the timed event by name, so each End description must use the same name as its
            // Start; WorldMap, Level, Card and the other pairs do.
            case FlurryEventType.TimedEnd:
                if (flurryEventParams != null) flurryWrapper.endTimedEvent(flurryEvent.name, flurryEventParams);
                else flurryWrapper.endTimedEvent(flurryEvent.name);
                break;
        }

        // The log lists the event name and type, then one tab-indented "key = value" line per
        // parameter.
        if (debugLogging) {
			var logBuilder = new StringBuilder();
			logBuilder.AppendFormat("{0} {1}\n", flurryEvent.name, flurryEvent.eventType);
			if (flurryEventParams != null) {
				foreach (var param in flurryEventParams) {
					logBuilder.AppendFormat("\t{0} = {1}\n", param.Key, param.Value);
				}
			}
			Debug.Log(logBuilder);
        }
    }

	/// <summary>
	/// Builds the instant-event table for each new agent; Add throws on a duplicate game event, so
	/// each event may appear once.
	/// </summary>
	private static Dictionary<StatisticInstantEvent, FlurryEventDescription> InstantEventsFilter() {
		var events = new Dictionary<StatisticInstantEvent, FlurryEventDescription>();

		events.Add(StatisticInstantEvent.LocaleSwitch, new FlurryEventDescription("LocaleSwitch", FlurryEventType.Instant,
			new Dictionary<string, StatisticParam>() {
				{"locale", StatisticParam._Locale},
			}));

		events.Add(StatisticInstantEvent.AppMinimize, new FlurryEventDescription("Minimize", FlurryEventType.Instant,
			new Dictionary<string, StatisticParam> {
				{"cardsStarted", StatisticParam.CardsStarted},
				{"cardsEnded", StatisticParam.CardsEnded},
				{"levelsStarted", StatisticParam.LevelsStarted},
				{"levelsEnded", StatisticParam.LevelsEnded},
				{"screen", StatisticParam.Scene},
			}));

		events.Add(StatisticInstantEvent.PaymentRequest, new FlurryEventDescription("PaymentRequest", FlurryEventType.Instant,
            new Dictionary<string, StatisticParam> {
                {"source", StatisticParam.Source},
                {"sourceGroup", StatisticParam.Group},
                {"productId", StatisticParam.Id},
                {"type", StatisticParam.Type}
            }));

		// The CardTime value is sent under "activeTime", which is one of the time keys, so it is
		// rounded to one decimal place.
		events.Add(StatisticInstantEvent.StandaloneAction, new FlurryEventDescription("StandaloneAction", FlurryEventType.Instant, 
			new Dictionary<string, StatisticParam>() {
				{"name", StatisticParam.Name},
				{"type", StatisticParam.Type},
				{"action", StatisticParam.Success},
				{"activeTime", StatisticParam.CardTime},
			}));

        return events;
	}

	/// <summary>
	/// Builds the timed-event table; each game event gets its own inner dictionary keyed by Start
	/// or End.
	/// </summary>
	private static Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, FlurryEventDescription>> TimedEventsFilter() {
		var events = new Dictionary<StatisticTimedEvent, Dictionary<StatisticTimedEventState, FlurryEventDescription>>();

        var flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        // Session Start is sent as a plain instant event rather than a timed start, and Session
        // has no End entry, so no Flurry timer is opened for it.
        flurryEventStates.Add(StatisticTimedEventState.Start, 
            new FlurryEventDescription("Session", FlurryEventType.Instant, 
                new Dictionary<string, StatisticParam>() {
                    {"sessionType", StatisticParam.Type},
                    {"vendorId", StatisticParam.Id},
                    {"source", StatisticParam.Source}
                }));
        events.Add(StatisticTimedEvent.Session, flurryEventStates);

		flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();		
		// With no parameter link, MapParams returns null and both IntroMovie calls use the
		// overloads without parameters.
		flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("IntroMovie", FlurryEventType.TimedStart));
		flurryEventStates.Add(StatisticTimedEventState.End, new FlurryEventDescription("IntroMovie", FlurryEventType.TimedEnd));
		events.Add(StatisticTimedEvent.IntroMovie, flurryEventStates);

        flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        // The WorldMap start and end both carry "loadingTime", which is rounded to one decimal
        // place when numeric.
        flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("WorldMap", FlurryEventType.TimedStart,
            new Dictionary<string, StatisticParam>() {
                {"loadingTime", StatisticParam._LoadingTime}
            }));
        flurryEventStates.Add(StatisticTimedEventState.End,   new FlurryEventDescription("WorldMap", FlurryEventType.TimedEnd,
            new Dictionary<string, StatisticParam>() {
                {"loadingTime", StatisticParam._LoadingTime}
            }));
		events.Add(StatisticTimedEvent.Map, flurryEventStates);

		flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
		flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("Level", FlurryEventType.TimedStart,
			new Dictionary<string, StatisticParam>() {
				{"courseId", StatisticParam.CourseId},
				{"id", StatisticParam.LevelId},
				{"stars", StatisticParam.Stars},
				{"totalCards", StatisticParam.Count},
				{"continuous", StatisticParam.Continuous},
				{"loadingTime", StatisticParam._LoadingTime},
			}));
		flurryEventStates.Add(StatisticTimedEventState.End,   new FlurryEventDescription("Level", FlurryEventType.TimedEnd,
			new Dictionary<string, StatisticParam>() {
				{"courseId", StatisticParam.CourseId},
				{"id", StatisticParam.LevelId},
				{"stars", StatisticParam.Stars},
				{"totalCards", StatisticParam.Count},
				{"continuous", StatisticParam.Continuous},
				{"loadingTime", StatisticParam._LoadingTime},
			}));
		events.Add(StatisticTimedEvent.Level, flurryEventStates);

        flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("Card", FlurryEventType.TimedStart,
            new Dictionary<string, StatisticParam>() {
                {"courseId", StatisticParam.CourseId},
                {"levelId", StatisticParam.LevelId},
                {"id", StatisticParam.CardId},
                {"continuous", StatisticParam.Continuous},
                {"loadingTime", StatisticParam._LoadingTime},
            }));
        // The Card end adds exit, success and help values to the start's parameters.
        flurryEventStates.Add(StatisticTimedEventState.End, new FlurryEventDescription("Card", FlurryEventType.TimedEnd,
            new Dictionary<string, StatisticParam>() {
                {"courseId", StatisticParam.CourseId},
                {"levelId", StatisticParam.LevelId},
                {"id", StatisticParam.CardId},
                {"exitFlag", StatisticParam.State},
                {"success", StatisticParam.Success},
                {"help", StatisticParam.Help},
                {"continuous", StatisticParam.Continuous},
                {"loadingTime", StatisticParam._LoadingTime},
            }));
        events.Add(StatisticTimedEvent.Card, flurryEventStates);

        flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        // Like IntroMovie, the settings screen is timed without parameters.
        flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("SettingsScreen", FlurryEventType.TimedStart));
        flurryEventStates.Add(StatisticTimedEventState.End,   new FlurryEventDescription("SettingsScreen", FlurryEventType.TimedEnd));
        events.Add(StatisticTimedEvent.SettingsModal, flurryEventStates);

        flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("Paywall", FlurryEventType.TimedStart,
            new Dictionary<string, StatisticParam>() {
                {"source", StatisticParam.Source},
                {"sourceGroup", StatisticParam.Group},
            }));
        flurryEventStates.Add(StatisticTimedEventState.End,   new FlurryEventDescription("Paywall", FlurryEventType.TimedEnd,
            new Dictionary<string, StatisticParam>() {
                {"source", StatisticParam.Source},
                {"sourceGroup", StatisticParam.Group},
            }));
        events.Add(StatisticTimedEvent.Paywall, flurryEventStates);

        flurryEventStates = new Dictionary<StatisticTimedEventState, FlurryEventDescription>();
        flurryEventStates.Add(StatisticTimedEventState.Start, new FlurryEventDescription("SecureAlert", FlurryEventType.TimedStart,
            new Dictionary<string, StatisticParam>() {
                {"source", StatisticParam.Source},
                {"destination", StatisticParam.Destination}
            }));
        // The SecureAlert end adds the "state" parameter to the start's parameters.
        flurryEventStates.Add(StatisticTimedEventState.End, new FlurryEventDescription("SecureAlert", FlurryEventType.TimedEnd,
            new Dictionary<string, StatisticParam>() {
                {"state", StatisticParam.State},
                {"source", StatisticParam.Source},
                {"destination", StatisticParam.Destination}
            }));
        events.Add(StatisticTimedEvent.SecureModal, flurryEventStates);

        return events;
	}
}
