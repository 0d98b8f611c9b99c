/*
 * Supplies the "dashboard" page: trial-week and year panels, fixed game figures and the restore
 * placement. Messages with a scheme other than "app" are ignored, "closepaywall" raises Closed,
 * and "buy" shows the fader and passes the id to PaywallHelper.WorkWithPurchaseManager.
 * LoadUpdateData waits for GameModel.PaywallInfo.AllDataLoaded instead of answering at once, so
 * AbortLoadingData must detach it when the paywall closes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Braredex.Localization;

namespace Velnezo.Paywall.Html
{
	public class DashboardPaywall : IPaywall
	{
		public event System.Action Closed = delegate {};
        public event System.Action<bool> FaderNeeded = delegate {};
		
		public PaywallTypes Type{ get { return PaywallTypes.Dashboard; } }

		/// <summary>
		/// The callback last passed to LoadUpdateData, kept so AbortLoadingData can remove exactly
		/// that delegate.
		/// </summary>
		private System.Action<Dictionary<string, UpdatePaywallData>> action;
		public InitPaywallData GetInitData()
		{
            RestoreData restoreData = new RestoreData(PaywallHelper.RESTORE_ID);
			GameData gameData = new GameData("1000", "2", "5000", "15");
			InitPaywallData initPaywallData = 
                new InitPaywallData("dashboard", Localization.CurrentLocalization, new[] { PaywallHelper.GetTrialWeekActivePanelData("green"),  PaywallHelper.GetYearActivePanelData("green") }, gameData, restoreData);      

			return initPaywallData;
		}
		
		public void HandleMessageFromWebView(PaywallResponceData paywallResponceData)
		{
			if (paywallResponceData.Scheme != "app")
			{
				return;
			}
			if (paywallResponceData.Host == "closepaywall")
			{
				Closed.InvokeSelf();
				return;
			}
			if (paywallResponceData.Host == "buy")
			{
                FaderNeeded.InvokeSelf( true );
				// The id is the text after the first '='; "id=abc" yields "abc", and with no '='
				// the whole string is used.
				string id = paywallResponceData.Parameters.Substring(paywallResponceData.Parameters.IndexOf("=") + 1, paywallResponceData.Parameters.Length - paywallResponceData.Parameters.IndexOf("=") - 1);
				PaywallHelper.WorkWithPurchaseManager(id);
			}
		}

		public void LoadUpdateData(System.Action<Dictionary<string, UpdatePaywallData>> onCompleted)
		{
			action = onCompleted;
			// Remove then add, so calling LoadUpdateData twice with the same callback subscribes
			// it once.
			GameModel.PaywallInfo.AllDataLoaded -= onCompleted;
			GameModel.PaywallInfo.AllDataLoaded += onCompleted;
		}

		public void AbortLoadingData()
		{
			GameModel.PaywallInfo.AllDataLoaded -= action;
		}
	}
}
