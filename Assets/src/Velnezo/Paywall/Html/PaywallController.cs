/*
 * Shows one HTML paywall at a time in a lazily built Android web view. ShowPaywallBySource picks
 * an IPaywall by source, and ShowPaywall sets NativeTools.isBusy, blocks input, subscribes to the
 * paywall and the purchase manager, and opens PaywallHelper.GetLink. Once the page is ready, the
 * paywall's init data and then its update data are sent, and app-scheme messages are routed back
 * to the paywall. Closing, errors and hiding release the busy flag and the input block.
 */
using System;
using UnityEngine;
using Weldano.View.Paywall.Windows;
using Braredex.AppServer;
using Braredex.Localization;
using Velnezo.Dashboard.CallOut;
using System.Collections.Generic;

namespace Velnezo.Paywall.Html
{
	public class PaywallController
	{
		/// <summary>
		/// PlayerPrefs key holding which level-exit slot comes next; it persists across sessions.
		/// </summary>
		private const string LEVEL_EXIT_NEXT_KEY = "levelExitStorage";
		private const int LEVEL_EXIT_GENERAL_PAYWALL_QUEUE = 1;
		private const int LEVEL_EXIT_INVITE_PAYWALL_QUEUE = 2;
		private const string SOURCE = "map";
		private const string DESTINATION = "webview";
	    private IPaywall currentPaywall;
        private PaywallSourceType paywallSourceType;
		private static GameObject webViewGameObject;
		private static IWebView webView;

		private static IWebView WebView
		{
			get
			{
				// Built on first use: a new GameObject gets an AndroidWebView and Init runs once.
				// After OnWebViewHided nulls both statics, the next access builds a fresh view.
				if (webViewGameObject == null)
				{
					webViewGameObject = new GameObject("BraredexWebView");
					webView = webViewGameObject.AddComponent<AndroidWebView>();
					webView.Init();
				}
				return webView;
			}
		}

		public void ShowPaywallBySource(PaywallSourceType source)
		{
			if (!PaywallHelper.CanOpenPaywall())
			{
				return;
			}
			// Stored before showing, because ShowPaywall reports it in the prepare notification
			// and ChoosePaywallAfterPayment reads it after a purchase.
			paywallSourceType = source;
			switch (source)
			{
				case PaywallSourceType.LevelExit:
					ShowPaywall(GetPaywallForLevelExit());
					break;
				case PaywallSourceType.Dashboard:
					ShowPaywall(new DashboardPaywall());
					break;
				case PaywallSourceType.Facebook:
					ShowPaywall(new InvitePaywall());
					break;
				default:
					ShowPaywall(new DownloadPaywall());
					break;
			}
		}

		public void ClosePaywall()
		{
			// Requires an earlier ShowPaywall; while currentPaywall is still null, this line
			// throws.
			currentPaywall.AbortLoadingData();
			WebView.HideWebView();
			NativeTools.isBusy = false;
		}

		private IPaywall GetPaywallForLevelExit()
		{
			// Every branch returns GeneralPaywall, and only the stored slot alternates: 2 becomes
			// 1, 1 becomes 2, and a missing or other value becomes 2.
			if (PlayerPrefs.HasKey(LEVEL_EXIT_NEXT_KEY))
			{
				int curentPaywallKey = PlayerPrefs.GetInt(LEVEL_EXIT_NEXT_KEY);
				switch (curentPaywallKey)
				{
					case LEVEL_EXIT_INVITE_PAYWALL_QUEUE:
						PlayerPrefs.SetInt(LEVEL_EXIT_NEXT_KEY, LEVEL_EXIT_GENERAL_PAYWALL_QUEUE);
						return new GeneralPaywall();
					case LEVEL_EXIT_GENERAL_PAYWALL_QUEUE:
						PlayerPrefs.SetInt(LEVEL_EXIT_NEXT_KEY, LEVEL_EXIT_INVITE_PAYWALL_QUEUE);
						return new GeneralPaywall();
					default:
						PlayerPrefs.SetInt(LEVEL_EXIT_NEXT_KEY, LEVEL_EXIT_INVITE_PAYWALL_QUEUE);
						return new GeneralPaywall();
				}
			}
			PlayerPrefs.SetInt(LEVEL_EXIT_NEXT_KEY, LEVEL_EXIT_INVITE_PAYWALL_QUEUE);
			return new GeneralPaywall();
		}

		public void ShowPaywall(IPaywall paywall)
		{
			if (NativeTools.isBusy) 
			{
				return;
			}
			NativeTools.isBusy = true;
			NotificationArgsPaywall notificationArgsPaywall = new NotificationArgsPaywall( paywallSourceType, paywall.Type );
			NotificationCenter.Instance.PostNotification(null, NotificationName.ON_HTML_PAYWALL_PREPARE, notificationArgsPaywall);
			InputBlocker.Instance.SetBlockedState(true, (typeof(PaywallController)));
			// Detaches the previous paywall so its events no longer reach this controller.
			if (currentPaywall != null)
			{
				currentPaywall.Closed -= OnPaywallClosed;
				currentPaywall.FaderNeeded -= OnFaderNeeded;
			}
			currentPaywall = paywall;
			currentPaywall.Closed += OnPaywallClosed;
			currentPaywall.FaderNeeded += OnFaderNeeded;
			// Remove then add, so OnPurchaseFinished stays attached once across repeated shows.
			Holder.purchaseManager.purchaseComplete -= OnPurchaseFinished;
			Holder.purchaseManager.purchaseComplete += OnPurchaseFinished;
			WebView.SetCustomSchemeCallback("app", OnCustomSchemeCallbackInvoked);
			WebView.OnPageReady = OnWebViewPageReady;
			WebView.OnError = OnPageError;
			WebView.OnHide = OnWebViewHided;
			WebView.ShowWebViewWithUrl(PaywallHelper.GetLink);
		}

		private void OnWebViewPageReady()
		{
			// Init parameters go first; because LoadUpdateData either calls back at once or
			// subscribes for later, update parameters always arrive after them.
			string data = PaywallHelper.GetInitParams(currentPaywall.GetInitData());
			NotificationCenter.Instance.PostNotification(null, NotificationName.ON_HTML_PAYWALL_STARTED);
			WebView.SetInitParameters(data);
			currentPaywall.LoadUpdateData(OnUpdateDataReceived);
		}

		private void OnPageError(string error)
		{
			Debug.LogWarningStatistics("WebView on paywall can't be opened due message = " + error);
			NotificationCenter.Instance.PostNotification(null, NotificationName.ON_HTML_PAYWALL_ENDED);
			HidePaywall();
		}

		private void OnWebViewHided()
		{
			// Nulling both statics makes the WebView getter build a new view next time.
			webView = null;
			UnityEngine.Object.Destroy(webViewGameObject);
			webViewGameObject = null;
			HidePaywall();
		}

		private void HidePaywall()
		{
			// Clears any pending placement so a later paywall does not buy it when its update data
			// arrives.
			PreloadStorage.Instance.placementId = null;
			NotificationCenter.Instance.PostNotification(null, NotificationName.ON_HTML_PAYWALL_ENDED);
			InputBlocker.Instance.SetBlockedState(false, (typeof(PaywallController)));
			NativeTools.isBusy = false;
		}

		private void OnUpdateDataReceived(Dictionary<string, UpdatePaywallData> data)
		{
			// Works on a copy, so the dictionary passed in keeps its ONE_MONTH_ID entry.
			if (data.ContainsKey(PaywallHelper.ONE_MONTH_ID))
			{
				data = new Dictionary<string, UpdatePaywallData>(data);
				data.Remove(PaywallHelper.ONE_MONTH_ID);
			}
			PaywallHelper.SetUpdateData(data);
			string updateParams = PaywallHelper.GetUpdateParams(data);
			WebView.UpdateParameters(updateParams);
			// Taps the centre of the screen using integer division, for example (540, 960) on a
			// 1080 by 1920 display.
			WebView.SimulateTap(Screen.width / 2, Screen.height / 2);
			// A pending placement is bought once and then cleared so it does not repeat on the
			// next update.
			if( !string.IsNullOrEmpty(PreloadStorage.Instance.placementId) )
			{
				string id = PreloadStorage.Instance.placementId;
				WebView.Buy( id );
				PreloadStorage.Instance.placementId = null;
			}
		}
		

		public void OnCustomSchemeCallbackInvoked(string message)
		{
			// Every message goes to the current paywall, and each paywall ignores any scheme other
			// than "app".
			PaywallResponceData json = PaywallHelper.ParceResponceFromWebView(message);
			currentPaywall.HandleMessageFromWebView(json);
		}

		private void OnPaywallClosed()
		{
			ClosePaywall();
		}
		
		private void OnFaderNeeded( bool isNeeded )
		{
			if( isNeeded )
			{
				WebView.ShowFader();
			}
			else
			{
				WebView.HideFader();
			}
		}

		private void OnPurchaseFinished ()
		{
			OnFaderNeeded (false);
			// Clearing the busy flag first lets ChoosePaywallAfterPayment open CompletedPaywall,
			// which ShowPaywall would otherwise drop.
			NativeTools.isBusy = false;
			if( GameModel.PaywallInfo.HasAnyPurchase )
			{
				ChoosePaywallAfterPayment();
			}
		}

		private void ChoosePaywallAfterPayment()
		{
			// Only a Dashboard source leads to the secure parent confirmation; any other source
			// shows the completed paywall.
			if (paywallSourceType == PaywallSourceType.Dashboard)
			{
				ModalManager.Instance.ShowSecureModal(new ParentConfrirmData(SOURCE, DESTINATION, ShowParentDashBoard));
			}
			else
			{
				ShowPaywall(new CompletedPaywall());
			}
		}
		
		private void ShowParentDashBoard()
		{
			CallOutController.Instance.Clear();
			NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PARENT_CORNER_STARTED);
			if (GlobalNetworkState.CanUseInternet)
			{
				NativeTools.ShowWebView(LinksUtils.ParentDashboard);
			} else {
				AndroidMessage.Create(Localization.GetString("Information"), 
				                      Localization.GetString("There is a problem with your connection. Look for a reliable WiFi."), 
				                      Localization.GetString("OK"));			
			}
		}

		public bool TryHandleBackButton()
		{
			// Back is not handled while a purchase is processing, so the paywall stays open;
			// otherwise it closes and returns true.
			if (Holder.purchaseManager.IsProcessing)
			{
				return false;
			}
			ClosePaywall();
			return true;
		}
	}
}
