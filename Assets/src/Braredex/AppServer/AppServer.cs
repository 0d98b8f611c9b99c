/*
 * Turns app links into runnable actions and runs them. GetRequest normalises a link through
 * AppMappedLinkConverter, marks links starting with "apps" as secured, and sorts each link into
 * internal browser, external browser or in-game. It then parses the query into
 * AppServerRequest.parametrs, and OpenLink validates the request and attaches an Action.
 * ProcessLink stores the request in the shared static currentRequest and runs that Action either
 * directly or behind ShowParentGate. The in-game handlers in bindigs take no arguments and read
 * their parameters from currentRequest, so the request must be stored there before its Action
 * runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Braredex.Localization;

namespace Braredex.AppServer
{
	public static class AppServer
	{
		/// <summary>
		/// OpenLink assigns bindigs[request.type] as the Action of every game-type request; each
		/// handler reads its input from currentRequest rather than taking arguments.
		/// </summary>
		public static Dictionary<LinkType,Action> bindigs;

		/// <summary>
		/// Last request built by ProcessLink or ProcessLinkWithoutVerification; handlers read it
		/// when they actually run, which for a secured link is after the parent gate is confirmed.
		/// </summary>
		static AppServerRequest currentRequest;
		static readonly AppMappedLinkConverter appMappedLinkConverter;

		static AppServer()
		{
			bindigs = new CustomDictionary<LinkType,Action>
			{
				{LinkType.Chapter, FocusOnChapter},
				{LinkType.WorldChapter, FocusOnChapterByIndex},
				{LinkType.Level, ProcessLeverRequest},
				{LinkType.Reports, OpenParentReport},
				{LinkType.Settings, ShowSettings},
				{LinkType.Locale, SwitchLocale},
				{LinkType.Languages, ShowLanguageMenu},
				{LinkType.UpdatePurchases, UpdatePurchases},
				{LinkType.PhoneCall, PhoneCall},
				{LinkType.Paywall, LoadPaywall},
				{LinkType.Invite, SendInvites}
			};

			appMappedLinkConverter = new AppMappedLinkConverter();
		}

		/// <summary>
		/// Returns whether the link is secured, not whether its Action has run: behind the gate the
		/// Action waits for confirmation. Passing isSecuredManual as false runs the Action at once
		/// even for secured links. Returns false when GetRequest yields null.
		/// </summary>
		public static bool ProcessLink(string url, bool isSecuredManual = true)
		{
			currentRequest = GetRequest(url);
			if (currentRequest == null) return false;
			if (!isSecuredManual)
			{
				currentRequest.Action();
				return currentRequest.isSecured;
			}
			
			if (currentRequest.isSecured)
			{
				ShowParentGate(()=>{
					currentRequest.Action();
				});
			}else{
				currentRequest.Action();
			}
			return currentRequest.isSecured;
		}

		public static void ProcessLinkWithoutVerification(string url)
		{
			currentRequest = GetRequest(url);
			if(currentRequest == null) return;
			currentRequest.Action();
		}

		/// <summary>
		/// Builds a request or returns null; an exception during parsing is caught and logged, and
		/// a request failing IsValid is turned into null by OpenLink.
		/// </summary>
		public static AppServerRequest GetRequest(string link)
		{
			try
			{
				link = appMappedLinkConverter.TryConvertMinimizeLinkToNormal(link);
				link = link.Trim();
				if(link.StartsWith("http"))
				{
					link = "apps+"+link;
				}
				AppServerRequest request = new AppServerRequest();
				// Everything after "://", query string included, which is why the host checks
				// below use StartsWith rather than equality.
				var host = link.Substring(link.IndexOf("://") + 3,link.Length - link.IndexOf("://") - 3);

				if(link.StartsWith("apps"))
				{
					request.isSecured = true;
				}
				if(link.Contains("+http"))
				{
					request.openType = LinkOpenType.InternalBrowser;
					request.parametrs.Add("link",link.Substring(link.IndexOf("+") + 1,link.Length - link.IndexOf("+") - 1));
					return OpenLink(request);
				}
				if(link.Contains("-http"))
				{
					request.openType = LinkOpenType.ExternalBrowser;
					request.parametrs.Add("link",link.Substring(link.IndexOf("-") + 1,link.Length - link.IndexOf("-") - 1));
					return OpenLink(request);
				}
				// Every link not sent to a browser is a game link; a host matching none of the
				// prefixes below leaves type at its default value.
				request.openType = LinkOpenType.Game;

				if(host.StartsWith("level"))
				{
					request.type = LinkType.Level;
				}else if(host.StartsWith("chapter"))
				{
					request.SetParams("open");
					request.type = LinkType.Chapter;
				}else if(host.StartsWith("worldchapter"))
				{
					request.SetParams("index");
					request.type = LinkType.WorldChapter;
				}else if(host.StartsWith("languages"))
				{
					request.type = LinkType.Languages;
				}else if(host.StartsWith("locale"))
				{
					request.SetParams("switch");
					request.type = LinkType.Locale;
				}else if(host.StartsWith("reports"))
				{
					request.type = LinkType.Reports;
				}else if(host.StartsWith("characterpicker"))
				{
					request.type = LinkType.CharacterPicker;
				}else if(host.StartsWith("settings"))
				{
					request.type = LinkType.Settings;
				}else if(host.StartsWith("updatepurchases"))
				{
					request.type = LinkType.UpdatePurchases;
				}else if(host.StartsWith("phonecall"))
				{
					request.SetParams("number");
					request.type = LinkType.PhoneCall;
				}
				else if (host.StartsWith("paywall"))
				{
					request.type = LinkType.Paywall;
				}
				else if(host.StartsWith("invite"))
				{
					request.type = LinkType.Invite;
				}
				// This replaces any earlier parametrs. OpenLink then checks the names given to
				// SetParams above against it, so a chapter link without an open parameter yields
				// null.
				request.parametrs = LinksUtils.ParceAppServerLink(link);
				request.link = link;
				return OpenLink(request);
			}catch(Exception e)
			{
				if(!UnityEngine.Application.isPlaying)
				{
					Debug.Log(e.Message + " " + e.StackTrace);
					return null;
				}
				Debug.LogErrorStatistics("Wrong appserver link! " + link);
			}
			return null;
		}

		/// <summary>
		/// Browser requests get a closure over the request itself, while game requests get a shared
		/// handler that reads currentRequest instead.
		/// </summary>
		static AppServerRequest OpenLink(AppServerRequest request)
		{
			if(!request.IsValid)
			{
				Debug.LogErrorStatistics("Request not valid! " + request.link);
				return null;
			}
			switch(request.openType)
			{
			case LinkOpenType.InternalBrowser:
				request.Action = ()=>{
					OpenLinkInInternalBrowser(request);
				};
				break;
			case LinkOpenType.ExternalBrowser:
				request.Action = ()=>{
					OpenLinkInExternalBrowser(request);
				};
				break;
			default:
				request.Action = bindigs[request.type];
				break;
			}
			return request;
		}

		static void SendInvites()
		{
			FacebookWrapper.Instance.SendInvites(true, null);
		}

		static void LoadPaywall()
		{
			SceneLoader.Instance.LoadPaywall(PaywallSourceType.InAppUrl);
		}

		static void OpenParentReport()
		{
			SceneLoader.Instance.ShowDashboard();
		}

		static void OpenLinkInExternalBrowser(AppServerRequest request)
		{
			var url = request.parametrs["link"];
			UnityEngine.Application.OpenURL(url);
		}

		static void OpenLinkInInternalBrowser(AppServerRequest request)
		{
			var url = request.parametrs["link"];
			// When offline the web view is not opened, and a localized connection message is shown
			// instead.
			if(GlobalNetworkState.CanUseInternet)
			{
				NotificationCenter.Instance.PostNotification(null, NotificationName.ON_APPSERVER_WEBLINK_STARTED, new NotificationArgsWebLink(url));
				NativeTools.ShowWebView(url);
			}else
			{
				AndroidMessage.Create(Localization.Localization.GetString("Information"), Localization.Localization.GetString("There is a problem with your connection. Look for a reliable WiFi."),Localization.Localization.GetString("OK"));
			}
		}

		static void PhoneCall()
		{
			// The "number" key is always present here because GetRequest required it through
			// SetParams, so only an empty value needs filtering.
			if(!string.IsNullOrEmpty(currentRequest.parametrs["number"]))
			{
				UnityEngine.Application.OpenURL("tel://"+currentRequest.parametrs["number"]);
			}
		}

		static void ShowLanguageMenu()
		{
			ModalManager.Instance.ShowLanguageModal();
		}

		static void UpdatePurchases()
		{
			Holder.Network.ForceUpdatePurchases();
		}

		/// <summary>
		/// Gets a level id from open or focus; if the id is unknown, it falls back to focusing the
		/// chapter parameter. With open, the level loads only if it is open after the optional
		/// unlock. With focus only, the camera moves to the level.
		/// </summary>
		static void ProcessLeverRequest()
		{
			var openLevelId = GetLevelId();
			if(string.IsNullOrEmpty(openLevelId)) return;
			if(GameModel.Map.course.GetLevelById(openLevelId) == null)
			{
				if(currentRequest.parametrs.ContainsKey("chapter") && !string.IsNullOrEmpty(currentRequest.parametrs["chapter"]))
				{
					SwipeCamera.Instance.FocusOnChapterById(currentRequest.parametrs["chapter"], true);
				}
				
			}else{
				if(currentRequest.parametrs.ContainsKey("open"))
				{
					if(currentRequest.parametrs.ContainsKey("unlock"))
					{
						GameModel.Player.UnlockLevels(openLevelId);
					}
					if(GameModel.Player.IsLevelOpen(openLevelId))
					{
						GameModel.Player.LastLevelPlayedId = openLevelId;
						SceneLoader.Instance.LoadScene("Level","GUI",GameModel.Map.course.GetLevelById(openLevelId).continuous);
					}
				}else{
					if(currentRequest.parametrs.ContainsKey("unlock"))
					{
						GameModel.Player.UnlockLevels(openLevelId);
					}
					SwipeCamera.Instance.FocusOnLevel(openLevelId);
				}
			}
		}

		/// <summary>
		/// open takes precedence over focus. "_recent" gives the last played level. "_last" gives
		/// the last open level of the chapter named by the chapter parameter ("_recent" for the
		/// last played level's chapter, "_last" for the course's final chapter, otherwise an id),
		/// or of the whole map when no chapter is given. Any other value is taken as the level id
		/// itself. An unresolved chapter, or neither parameter, gives an empty string.
		/// </summary>
		private static string GetLevelId()
		{
			var open = string.Empty;
			var highlight = string.Empty;
			var chapter = string.Empty;

			if(currentRequest.parametrs.ContainsKey("open"))
			{
				open = currentRequest.parametrs["open"];
			}
			if(currentRequest.parametrs.ContainsKey("focus"))
			{
				highlight = currentRequest.parametrs["focus"];
			}
			if(currentRequest.parametrs.ContainsKey("chapter"))
			{
				chapter = currentRequest.parametrs["chapter"];
			}

			if(!string.IsNullOrEmpty(open))
			{
				if(open == "_recent")
				{
					return GameModel.Player.LastLevelPlayedId;
				}
				if(open == "_last")
				{
					if(!string.IsNullOrEmpty(chapter))
					{
						if(chapter == "_recent")
						{
							var currentChapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
							if(currentChapter != null) return currentChapter.GetLastOpenLevel();
						}else if(chapter == "_last")
						{
							var lastchapter = GameModel.Map.course.chapters.Last();
							if(lastchapter != null) return lastchapter.GetLastOpenLevel();
						}else
						{
							var currentChapter = GameModel.Map.course.GetChapter(chapter);
							if(currentChapter != null) return currentChapter.GetLastOpenLevel();
						}
					}else
					{
						return GameModel.Map.GetLastOpenLevel();
					}
				}else{
					return open;
				}
			}else if(!string.IsNullOrEmpty(highlight))
			{
				if(highlight == "_recent")
				{
					return GameModel.Player.LastLevelPlayedId;
				}
				if(highlight == "_last")
				{
					if(!string.IsNullOrEmpty(chapter))
					{
						if(chapter == "_recent")
						{
							var currentChapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
							if(currentChapter != null) return currentChapter.GetLastOpenLevel();
						}else if(chapter == "_last")
						{
							var lastchapter = GameModel.Map.course.chapters.Last();
							if(lastchapter != null) return lastchapter.GetLastOpenLevel();
						}else
						{
							var currentChapter = GameModel.Map.course.GetChapter(chapter);
							if(currentChapter != null) return currentChapter.GetLastOpenLevel();
						}
					}else
					{
						return GameModel.Map.GetLastOpenLevel();
					}
				}else{
					return highlight;
				}
			}
			return string.Empty;
		}

		static void ShowParentGate(Action onConfirmAction)
		{
			ModalManager.Instance.ShowSecureModal(onConfirmAction);
		}

		/// <summary>
		/// open is a chapter id or one of the "_recent"/"_last" shortcuts, resolved the same way as
		/// the chapter parameter in GetLevelId; SetParams("open") guarantees the key exists.
		/// </summary>
		static void FocusOnChapter()
		{
			var open = currentRequest.parametrs["open"];

			if(open == "_recent")
			{
				var currentChapter = GameModel.Map.course.GetChapterByLevelId(GameModel.Player.LastLevelPlayedId);
				if(currentChapter != null) SwipeCamera.Instance.FocusOnChapterById(currentChapter.id, true);
			}else if(open == "_last")
			{
				var lastchapter = GameModel.Map.course.chapters.Last();
				if(lastchapter != null) SwipeCamera.Instance.FocusOnChapterById(lastchapter.id, true);
			}else
			{
				SwipeCamera.Instance.FocusOnChapterById(open, true);
			}
			
		}

		static void FocusOnChapterByIndex()
		{
			var index = currentRequest.parametrs["index"];
			SwipeCamera.Instance.FocusOnChapterByIndex(index, true);
		}

		static void ShowSettings()
		{
			ModalManager.Instance.ShowSettingsModal();
		}

		/// <summary>
		/// Compares the switch value with the Language enum names, ignoring case; if nothing
		/// matches, nothing happens.
		/// </summary>
		static void SwitchLocale()
		{
			var locale = currentRequest.parametrs["switch"].ToLower();
			foreach(var name in System.Enum.GetNames(typeof(Localization.Localization.Language)))
			{
				if(name.ToLower() == locale)
				{
					// On a match it shows the loading screen, stops content updates, clears the
					// last played level and restarts from the Init scene with the new language
					// set.
					SceneLoader.Instance.ShowLoadingScreen();
					Holder.ContentUpdater.Stop();
					GameModel.Player.LastLevelPlayedId = string.Empty;
					Localization.Localization.CurrentLanguage = (Localization.Localization.Language)System.Enum.Parse(typeof(Localization.Localization.Language), name);
					UnityEngine.SceneManagement.SceneManager.LoadScene("Init");
					break;
				}
			}
		}
	}
}
