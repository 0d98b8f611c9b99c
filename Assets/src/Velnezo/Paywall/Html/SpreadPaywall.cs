/*
 * Supplies the "spread" page: one green panel under INVITE_ID, fixed game figures and the restore
 * placement. The "closepaywall" message raises Closed, "invite" raises Closed and then asks
 * FacebookWrapper to send invites, and "buy" shows the fader and starts a purchase. Update data is
 * one empty entry under INVITE_ID, returned at once when a callback is given.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Braredex.Localization;

namespace Velnezo.Paywall.Html
{
	public class SpreadPaywall : IPaywall
	{
		/// <summary>
		/// Both events start with an empty handler, so they are never null even before anyone
		/// subscribes.
		/// </summary>
		public event System.Action Closed = delegate {};
        public event System.Action<bool> FaderNeeded = delegate {};
		
		public PaywallTypes Type{ get { return PaywallTypes.Spread; } }

		public InitPaywallData GetInitData()
		{
            ActivePanelData[] activePanelData = new ActivePanelData[1];
            ButtonData buttonData = new ButtonData("green");
            activePanelData[0] = new ActivePanelData( PaywallHelper.INVITE_ID, buttonData);
            GameData gameData = new GameData("1000", "2", "5000", "15");
            RestoreData restoreData = new RestoreData(PaywallHelper.RESTORE_ID);
            InitPaywallData initPaywallData = new InitPaywallData("spread", Localization.CurrentLocalization, activePanelData, gameData, restoreData);      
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
            // No return here, so the following "buy" test is still evaluated, though it cannot
            // match an "invite" host.
            if (paywallResponceData.Host == "invite")
            {
				Closed.InvokeSelf();
				FacebookWrapper.Instance.SendInvites(false, null);
            }
			if (paywallResponceData.Host == "buy")
			{
                FaderNeeded.InvokeSelf( true );
				// The id is everything after the first '='; "id=abc" gives "abc", and text without
				// '=' is kept whole.
				string id = paywallResponceData.Parameters.Substring(paywallResponceData.Parameters.IndexOf("=") + 1, paywallResponceData.Parameters.Length - paywallResponceData.Parameters.IndexOf("=") - 1);
				PaywallHelper.WorkWithPurchaseManager(id);
			}
		}

		public void LoadUpdateData(System.Action<Dictionary<string, UpdatePaywallData>> onCompleted)
		{
			if (onCompleted != null)
			{
				Dictionary<string, UpdatePaywallData> popData = new Dictionary<string, UpdatePaywallData>();
				// One empty entry, keyed by the same INVITE_ID as the panel sent in GetInitData.
				popData.Add(PaywallHelper.INVITE_ID, new UpdatePaywallData());
				onCompleted(popData);
			}
		}

		public void AbortLoadingData()
		{
		}
	}
}
