/*
 * Supplies the "completed" page: fixed game figures, the restore placement and no active panels.
 * It answers app-scheme messages from the web view and reports an empty update set at once. Closed
 * and FaderNeeded start with an empty handler, so they are not null before the controller
 * subscribes.
 */
using System.Collections.Generic;

namespace Velnezo.Paywall.Html
{
	public class CompletedPaywall : IPaywall
	{
		public event System.Action Closed = delegate {};
        public event System.Action<bool> FaderNeeded = delegate {};
		
		public PaywallTypes Type{ get { return PaywallTypes.Completed; } }

		public InitPaywallData GetInitData()
		{
			GameData gameData = new GameData("1000", "2", "5000", "15");
			RestoreData restoreData = new RestoreData(PaywallHelper.RESTORE_ID);
			
			InitPaywallData initPaywallData = 
				new InitPaywallData("completed", Braredex.Localization.Localization.CurrentLocalization, (new ActivePanelData[] { }), gameData, restoreData);      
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
				// Keeps everything after the first '=': for "id=abc" IndexOf is 2, so Substring(3,
				// 6-2-1) gives "abc"; with no '=' IndexOf is -1 and the whole string is kept.
				string id = paywallResponceData.Parameters.Substring(paywallResponceData.Parameters.IndexOf("=") + 1, paywallResponceData.Parameters.Length - paywallResponceData.Parameters.IndexOf("=") - 1);
				PaywallHelper.WorkWithPurchaseManager(id);
			}
		}

		public void LoadUpdateData(System.Action<Dictionary<string, UpdatePaywallData>> onCompleted)
		{
			if (onCompleted != null)
			{
				// Completes synchronously, and a null callback is skipped.
				onCompleted(new Dictionary<string, UpdatePaywallData>());
			}
		}

		public void AbortLoadingData()
		{
		}
	}
}
