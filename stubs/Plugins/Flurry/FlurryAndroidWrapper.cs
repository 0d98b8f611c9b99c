// Stands in for the Flurry Unity plug-in's Android wrapper (namespace Analytics): logs the session and events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public interface IFlurry
    {
        void setContinueSessionMillis(long milliseconds);
        void onStartSession(string apiKey, bool enableLogging, bool enableCrashReporting);
        void setUserID(string userId);
        void logEvent(string eventId, bool timed = false);
        void logEvent(string eventId, Dictionary<string, string> parameters, bool timed = false);
        void endTimedEvent(string eventId, Dictionary<string, string> parameters = null);
    }

    public class FlurryAndroidWrapper : IFlurry
    {
        /// <summary>
        /// Ignored here; in Flurry it sets how long the app may stay in the background before a new
        /// session starts.
        /// </summary>
        public void setContinueSessionMillis(long milliseconds)
        {
        }

        public void onStartSession(string apiKey, bool enableLogging, bool enableCrashReporting)
        {
            Debug.Log("Flurry: session " + apiKey);
        }

        public void setUserID(string userId)
        {
            Debug.Log("Flurry: user " + userId);
        }

        public void logEvent(string eventId, bool timed = false)
        {
            logEvent(eventId, null, timed);
        }

        public void logEvent(string eventId, Dictionary<string, string> parameters, bool timed = false)
        {
            Debug.Log("Flurry: " + (timed ? "start " : "event ") + eventId + Format(parameters));
        }

        public void endTimedEvent(string eventId, Dictionary<string, string> parameters = null)
        {
            Debug.Log("Flurry: end " + eventId + Format(parameters));
        }

        private static string Format(Dictionary<string, string> parameters)
        {
            return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
