/*
 * Registers the device for Google Cloud Messaging on first run, and otherwise reads the last
 * delivered push. Each request gets a handler that runs once: registration saves a changed token
 * and posts ON_PUSH_TOKEN_CHANGED, while a loaded message is parsed for its message id and URL.
 * Callers then ask IsStartFromPush and drain queued links with GetLink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Velnezo.GoogleCloudMessage
{
	public class GoogleCloudWrapper
	{
		private const string DATA_KEY = "data";
		private const string URL_KEY = "url";
		private const string MESSAGEID_KEY = "messageId";
		private const string REGISTRATION_ID = "YOUR_GCM_SENDER_ID";
		public const string PUSH_REGISTRATION_KEY = "pushRegistration";
		static private GoogleCloudWrapper instance;

		private string pushStartId;
		private Queue<string> links = new Queue<string>();

		public static GoogleCloudWrapper Instance
		{
			get { return instance ?? (instance = new GoogleCloudWrapper()); }
		}

		public string GetLink()
		{
			return links.Any() ? links.Dequeue() : null;
		}

		public bool IsLinkExist()
		{
			return links.Any();
		}

		public void RegisterAndCheckForNotifications()
		{
			SA_Singleton<GoogleCloudMessageService>.Instance.InitPushNotifications();

			//retrieve or register 
			if (!PlayerPrefs.HasKey(PUSH_REGISTRATION_KEY))
			{
				// A stored token means registration already ran, so only a first run registers.
				// Each handler is attached before its request and detaches itself.
				GoogleCloudMessageService.ActionCMDRegistrationResult += OnRegistrationSucceeded;
				SA_Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
			}
			else
			{
				GoogleCloudMessageService.ActionCouldMessageLoaded += OnNotificationReceived;
				SA_Singleton<GoogleCloudMessageService>.Instance.LoadLastMessage();
			}
		}

		private void OnNotificationReceived(string lastMessage)
		{
			// An empty message returns before the handler detaches, so it stays subscribed.
			if (string.IsNullOrEmpty(lastMessage)) return;

			Debug.Log("OnNotificationReceived");

			GoogleCloudMessageService.ActionCouldMessageLoaded -= OnNotificationReceived;
			var messageInfo = GetMessagiIdFromPush(lastMessage);
			if (messageInfo != null)
			{
				if (messageInfo.ContainsKey(MESSAGEID_KEY))
				{
					pushStartId = messageInfo[MESSAGEID_KEY];
				}

				if (messageInfo.ContainsKey(URL_KEY))
				{
					links.Enqueue(messageInfo[URL_KEY]);
				}
			}

			// The stored message is cleared even when it had no data entry.
			SA_Singleton<GoogleCloudMessageService>.Instance.RemoveLastMessageInfo();
			Debug.Log(lastMessage);
		}
		private void OnRegistrationSucceeded(GP_GCM_RegistrationResult obj)
		{
			GoogleCloudMessageService.ActionCMDRegistrationResult -= OnRegistrationSucceeded;
			Debug.Log(obj.isSuccess + " " + obj.RegistrationDeviceId);
			if (obj.isSuccess)
			{
				var oldDeviceId = PlayerPrefs.GetString(PUSH_REGISTRATION_KEY, string.Empty);
				// An equal token leaves storage untouched and posts nothing. The empty default
				// differs from any real id.
				if (oldDeviceId == obj.RegistrationDeviceId)
				{
					return;
				}
				PlayerPrefs.SetString(PUSH_REGISTRATION_KEY, obj.RegistrationDeviceId);
				NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PUSH_TOKEN_CHANGED);
			}
		}

		public bool IsStartFromPush(out string messageId)
		{
			// pushStartId is set only in OnNotificationReceived and is never cleared, so repeated
			// calls return the same id.
			if (string.IsNullOrEmpty(pushStartId))
			{
				messageId = null;
				return false;
			}

			messageId = pushStartId;
			return true;
		}

		private Dictionary<string, string> GetMessagiIdFromPush(string pushBundle)
		{
			var bundleString = pushBundle;
			// Example: "Bundle[{data={"messageId":"7"}, from=1}]" becomes "data={"messageId":"7"},
			// from=1". Replace removes every occurrence, not just the ends.
			if (bundleString.StartsWith("Bundle[{"))
			{
				bundleString = bundleString.Replace("Bundle[{", string.Empty);
				if (bundleString.EndsWith("}]"))
				{
					bundleString = bundleString.Replace("}]", string.Empty);
				}
			}
			var part = SplitOutsideBraces(bundleString);
			var result = new Dictionary<string, string>();
			foreach (var info in part)
			{
				var keyValue = info.Split(new[] { '=' }, 2);
				// Each piece splits at its first '='; pieces without one are skipped. Keys lose all
				// spaces, but values keep theirs.
				if (keyValue.Length != 2)
				{
					continue;
				}
				var key = keyValue[0].Replace(" ", string.Empty);
				var value = keyValue[1];
				if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
				{
					// A repeated key makes Add throw an ArgumentException.
					result.Add(key, value);
				}
			}
			if (result.ContainsKey(DATA_KEY))
			{
				JsonSerializerSettings jSetting = new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.All };
				// Every '$' is stripped before the data JSON is read as string pairs. That
				// dictionary, which may lack messageId or url, replaces the bundle pairs.
				var messageInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(result[DATA_KEY].Replace("$", string.Empty), jSetting);
				foreach (var value in messageInfo)
				{
					Debug.Log(" help " + value.Key + " " + value.Value);
				}
				return messageInfo;
			}
			return null;
		}

		private static List<string> SplitOutsideBraces(string text)
		{
			var parts = new List<string>();
			var depth = 0;
			var inQuotes = false;
			var start = 0;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (depth > 0 && c == '"' && (i == 0 || text[i - 1] != '\\'))
				{
					inQuotes = !inQuotes;
				}
				else if (!inQuotes && c == '{')
				{
					depth++;
				}
				else if (!inQuotes && c == '}' && depth > 0)
				{
					depth--;
				}
				else if (!inQuotes && depth == 0 && c == ',')
				{
					parts.Add(text.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(text.Substring(start));
			return parts;
		}
	}
}
