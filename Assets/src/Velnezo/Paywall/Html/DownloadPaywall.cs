/*
 * Supplies the "download" page: one green panel under DOWNLOAD_ID, fixed game figures and no
 * restore entry, since it uses the constructor without RestoreData. A "download" message raises
 * Closed and then hands a store link to AppServer.ProcessLink. Hosts other than "closepaywall" and
 * "download" are ignored. Update data is one empty entry under DOWNLOAD_ID, delivered at once when
 * a callback is given.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Braredex.Localization;
using Braredex.AppServer;

namespace Velnezo.Paywall.Html
{
	public class DownloadPaywall : IPaywall
	{
        /// <summary>
        /// Unlike most paywalls here, these events have no default handler, so they stay null until
        /// something subscribes.
        /// </summary>
        public event System.Action Closed;
        public event System.Action<bool> FaderNeeded;
		
		public PaywallTypes Type{ get { return PaywallTypes.Download; } }

		public InitPaywallData GetInitData()
		{
            ActivePanelData[] activePanelData = new ActivePanelData[1];
            ButtonData buttonData = new ButtonData("green");
            activePanelData[0] = new ActivePanelData(PaywallHelper.DOWNLOAD_ID, buttonData);
            GameData gameData = new GameData("1000", "2", "5000", "15");
            InitPaywallData initPaywallData = new InitPaywallData("download", Localization.CurrentLocalization, activePanelData, gameData);      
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
            if (paywallResponceData.Host == "download")
            {
                Closed.InvokeSelf();
                AppServer.ProcessLink("apps-https://play.google.com/store/apps/details?id=com.velnezo.weldano", false);
            }
		}

		public void LoadUpdateData(System.Action<Dictionary<string, UpdatePaywallData>> onCompleted)
		{
			if (onCompleted != null)
			{
                Dictionary<string, UpdatePaywallData> popData = new Dictionary<string, UpdatePaywallData>();
                // A single key with an empty UpdatePaywallData, so no price or sale fields are
                // filled.
                popData.Add(PaywallHelper.DOWNLOAD_ID, new UpdatePaywallData());
                onCompleted(popData);
			}
		}

		public void AbortLoadingData()
		{
		}
	}
}
