/*
 * Maps the HTML paywall's choices to store actions. IsLocalLoading chooses whether the page loads
 * from the stored copy or from the remote site. Messages the web view sends back are split into
 * scheme, host and parameters, and a product id is bought or restore is run through the purchase
 * manager. The store id comes from the paywall catalog, swapped for the sale item when the update
 * data set with SetUpdateData marks the id as on sale.
 */
using UnityEngine;
using System;
using Braredex.AppServer;
using System.IO;
using Braredex.Localization;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Velnezo.Paywall.Html
{
	public static class PaywallHelper
	{
		public const string ONE_YEAR_ID = "subscription1year";
	    public const string ONE_MONTH_ID = "subscription1month";
        public const string UNLOCK_ALL_ID = "unlockAll";
        public const string UNLOCK_ALL_NON_SALE_ID = "unlockAll_nonsale";
        public const string ONE_YEAR_NON_SALE_ID = "subscription1year_nonsale";
		public const string INVITE_ID = "@invite";
        public const string DOWNLOAD_ID = "@download";
        public const string TRIAL_WEEK_ID = "subscription1month_trial";
        public const string RESTORE_ID = "@restore";
		public const string CURRENT_PAYWALL_ID_KEY = "";
		private static Dictionary<string, int> IDsForPaywallButtons;
		/// <summary>
		/// Empty until SetUpdateData replaces it; a null or empty table makes GetStoreId use the
		/// catalog ids unchanged.
		/// </summary>
		private static Dictionary<string, UpdatePaywallData> updatePaywallDatas = new Dictionary<string, UpdatePaywallData>();
		public static bool isLocalLoading = true;

		public static void SetUpdateData(Dictionary<string, UpdatePaywallData> updateDatas)
		{
			updatePaywallDatas = updateDatas;
		}

		/// <summary>
		/// Reads and writes the public isLocalLoading field, so both names refer to one flag.
		/// </summary>
		public static bool IsLocalLoading {
			get {
				return isLocalLoading;
			}
			set {
				isLocalLoading = value;
			}
		}

		public static string GetLink
		{
			get
			{
				if (IsLocalLoading)
					return "file://" + PathUtils.StorageHtmlPaywallPath + "index.html";
				else
					return "https://admin.store-host.example/Paywall/index.html";
			}
		}
		
		public static bool IsIndexPaywallExist()
		{
			return File.Exists(PathUtils.StorageHtmlPaywallPath + "index.html");
		}

		public static bool CanLoadPaywall()
		{
			return true;
		}

		/// <summary>
		/// Remote loading always allows opening; local loading needs index.html in the storage
		/// folder.
		/// </summary>
		public static bool CanOpenPaywall()
		{
			if (IsLocalLoading == false)
			{
				return true;
			}
			return IsIndexPaywallExist();
		}
				
		public static PaywallResponceData ParceResponceFromWebView(string message)
		{
	    	string scheme = message.Substring(0, message.IndexOf(":"));
			string host;
			string parameters;
			if (message.Contains("?"))
			{
				host = message.Substring(message.IndexOf("://") + 3, message.IndexOf("?") - message.IndexOf("://") - 3);
				parameters = message.Substring(message.IndexOf("?") + 1, message.Length - message.IndexOf("?") - 1);
			} else {
				host = message.Substring(message.IndexOf("://") + 3, message.Length - message.IndexOf("://") - 3);
				parameters = string.Empty;
			}
	    	return new PaywallResponceData(scheme, host, parameters);
		}
			
		/// <summary>
		/// Only the four product ids and RESTORE_ID act; invite, download, the non-sale ids and
		/// anything else are ignored.
		/// </summary>
		public static void WorkWithPurchaseManager( string id )
		{
			switch(id)
			{
				case ONE_MONTH_ID:
				case ONE_YEAR_ID:
				case UNLOCK_ALL_ID:
				case TRIAL_WEEK_ID:
	                Holder.purchaseManager.PurchaseProduct( GetStoreId(id), false );
					break;
				case RESTORE_ID:
					Holder.purchaseManager.RestorePurchases(false);
					break;
			}
		}

		/// <summary>
		/// Example: with update data holding unlockAll as on sale, the store id is that of its
		/// saleInfo.newPlaceId; an id absent from the table or not on sale keeps its own catalog
		/// entry.
		/// </summary>
		private static string GetStoreId( string id )
        {
			if (updatePaywallDatas == null || updatePaywallDatas.Count == 0)
			{
				return GameModel.PaywallInfo.GetPaywallItemInfo(id).storeId;
			}
			if( updatePaywallDatas.ContainsKey(id) && updatePaywallDatas[id].IsItemWithSale )
			{
				return GameModel.PaywallInfo.GetPaywallItemInfo(updatePaywallDatas[id].saleInfo.newPlaceId).storeId;
			}
            return GameModel.PaywallInfo.GetPaywallItemInfo(id).storeId;
        }

		public static string GetInitParams(InitPaywallData initPaywallData)
		{
			string data = JsonConvert.SerializeObject(initPaywallData);
			return data;
		}

		public static string GetUpdateParams(Dictionary<string, UpdatePaywallData> updatePaywallData)
		{
			string data = JsonConvert.SerializeObject(updatePaywallData);
			return data;
		}
		
		public static ActivePanelData GetMonthActivePanelData(string buttonType)
		{
			ButtonData buttonData = new ButtonData(buttonType);
			return new ActivePanelData(ONE_MONTH_ID, buttonData);
		}
		
		public static ActivePanelData GetYearActivePanelData(string buttonType)
		{
			ButtonData buttonData = new ButtonData(buttonType);
			return new ActivePanelData(ONE_YEAR_ID, buttonData);
		}

		public static ActivePanelData GetUnlockAllActivePanelData(string buttonType)
		{
			ButtonData buttonData = new ButtonData(buttonType);
			return new ActivePanelData(UNLOCK_ALL_ID, buttonData);
		}

        public static ActivePanelData GetTrialWeekActivePanelData(string buttonType)
        {
            ButtonData buttonData = new ButtonData(buttonType);
            return new ActivePanelData(TRIAL_WEEK_ID, buttonData);
        }
	}
}
