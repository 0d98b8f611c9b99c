/*
 * The init payload that PaywallController turns into parameters through
 * PaywallHelper.GetInitParams once the page is ready. system and frameWork carry fixed defaults,
 * while systemVersion is read from SystemInfo.operatingSystem whenever a parameterised constructor
 * runs.
 */
using Velnezo.Paywall.Html;
using Braredex.Localization;
using UnityEngine;

namespace Velnezo.Paywall.Html
{
	public class InitPaywallData
	{
		public string type;
		public string system = "Android";
		public string frameWork = "unity";
		public string locale;
		public string systemVersion;
		public GameData game;
		public ActivePanelData[] activePanel;
		public RestoreData restore;
		
		public InitPaywallData()
		{
		}

		/// <summary>
		/// This form leaves restore null; DownloadPaywall is the paywall that uses it.
		/// </summary>
		public InitPaywallData(string type, string locale, ActivePanelData[] activePanelDatas, GameData gameData)
		{
			this.type = type;
			this.locale = locale;
			this.systemVersion = SystemInfo.operatingSystem;
			this.activePanel = activePanelDatas;
			this.game = gameData;
		}

		public InitPaywallData(string type, string locale, ActivePanelData[] activePanelDatas, GameData gameData, RestoreData restoreData)
		{
			this.type = type;
			this.locale = locale;
			this.systemVersion = SystemInfo.operatingSystem;
			this.activePanel = activePanelDatas;
			this.game = gameData;
			this.restore = restoreData;
		}
    }
}
