/*
 * Bridges the WebGL build to its host page by building JavaScript call strings and running them
 * with Application.ExternalEval. ApiInit sends the locale plus the scene object and method names
 * the page is to call back, and Launch and Callback are those targets. Showing a link or paywall
 * mutes all audio until Callback restores it. ParceSettingsFromBrowser reads the page's init
 * response and stores the launch type, URL parameters and user id. The classes at the end are the
 * JSON shapes, serialized by Json.NET with field names as keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Weldano.View.Paywall.Windows;
using Velnezo.Paywall.Html;
using Braredex.Localization;

public class WebTools: MonoBehaviour
{
	const string INIT = "api.game.init";
	const string SHOW_LINK = "api.game.showLink";
	const string SHOW_MESSAGE = "api.game.message";
	const string SHOW_PAYWALL = "api.paywall.show";

	static InitRespose responseSettings;

	public static string WebGlLaunchType { get; private set; }
	public static string UrlParams { get; private set; }
	public static bool CanLaunch { get; set; }

	static string GetSettingsForInit()
	{
		InitParams init = new InitParams();
		init.locale = Localization.CurrentLocalization;

		//Важно, чтобы никакие символы исполнения не попадали в метод
		init.initCallback = new CallbackSettings
		{
            // The gameobject name must be not longer than 8 symbols
            gameobject = "Init",
			method = "Callback"
		};

		init.regularCallback = new CallbackSettings
		{
            gameobject = "WebCallback",
			method = "Callback"
		};
		init.launchCallback = new CallbackSettings
		{
            gameobject = "WebCallback",
			method = "Launch"
		};
		
		return JsonConvert.SerializeObject(init);
	}

	public static void ApiInit()
	{
		CallJavascriptMethod(INIT, GetSettingsForInit());
	}
		
	public void ShowLink(string url)
	{
		MuteSound();
		CallJavascriptMethod(SHOW_LINK, url);
	}

	public void ShowPaywall(PaywallSourceType source)
	{
		MuteSound();
        CallJavascriptMethod(SHOW_PAYWALL, ProcessData(GameModel.PaywallInfo.data, source));
		// Cleared after ProcessData has read it as chosenPlacementId, so a preselected placement
		// applies to one paywall opening only.
		Weldano.View.Paywall.Windows.PreloadStorage.Instance.placementId = string.Empty;
	}

	void Launch()
	{
		CanLaunch = true;
	}

	/// <summary>
	/// Restores sound to 1, music to 0.5 and voice to 1; only the exact string "true" forces a
	/// purchase refresh, and the default does not.
	/// </summary>
	void Callback(string needUpdatePurchases = "false")
	{
		AudioProvider.SoundPlayer.Volume = 1f;
		AudioProvider.BackgroundMusicPlayer.Volume = 0.5f;
		AudioProvider.VoicePlayer.Volume = 1f;
		if(needUpdatePurchases == "true")
			Holder.Network.ForceUpdatePurchases();
			
	}

	private void MuteSound()
	{
		AudioProvider.SoundPlayer.Volume = AudioProvider.BackgroundMusicPlayer.Volume = AudioProvider.VoicePlayer.Volume = 0;
	}

	public void ShowMessage(string caption, string message, string button)
	{
		CallJavascriptMethod(SHOW_MESSAGE, caption, message, button);
	}

	string ProcessData(Dictionary<string, UpdatePaywallData> data, PaywallSourceType source)
	{
		Dictionary<string, WebPaywallItem> resultData = new Dictionary<string, WebPaywallItem>();
		foreach(KeyValuePair<string, UpdatePaywallData > rec in data)
		{
			WebPaywallItem item = new WebPaywallItem
			{
				placementId = rec.Key,
				storeId = rec.Value.price.storeId,
				price = rec.Value.price.price,
				trialPeriod = rec.Value.price.trialPeriod
			};

            item.purchased = GameModel.PaywallInfo.IsPurchase(item.placementId);

			// Only discounted items get a sale object; otherwise sale stays null, which Json.NET
			// writes as null by default.
			if(rec.Value.IsItemWithSale)
			{
				item.sale = new WebSale
				{
					price = rec.Value.oldPrice.price,
					percent = rec.Value.sale
				};
			}

			resultData.Add(rec.Key, item);
		}

		WebPaywallInfo info = new WebPaywallInfo
		{
			paywallInfo = resultData,
			chosenPlacementId = PreloadStorage.Instance.placementId,
		};

		// Video locale data is included only when the paywall comes from the video source.
		if(source == PaywallSourceType.PaywallVideo)
		{
			info.paywallVideo = new WebPaywallVideo
			{
				locale = Localization.CurrentLanguage.ToString()
			};
		}

		return JsonConvert.SerializeObject(info);
	}

	/// <summary>
	/// Each argument is escaped, wrapped in single quotes and comma-separated. For example,
	/// ShowMessage("Hi", "It's", "OK") evaluates api.game.message('Hi','It\'s','OK'), and a call
	/// with no arguments gives method().
	/// </summary>
	static void CallJavascriptMethod(string method, params string[] parametrs)
	{
		var call = new StringBuilder();
		call.Append(method);
		if (parametrs.Length == 0)
		{
			call.Append("()");
		}
		else
		{
            call.Append("(");
			for (int i = 0; i < parametrs.Length; ++i)
			{
				string parametr = EscapeJavascriptString(parametrs[i]);
                call.Append("'");
                call.Append(parametr);
                call.Append("'");
				if (i != parametrs.Length - 1)
                    call.Append(",");
			}
            call.Append(")");
		}
		Application.ExternalEval(call.ToString());
	}

	static string EscapeJavascriptString(string value)
	{
		// A null stays null, and StringBuilder appends nothing for a null string, so a null
		// argument reaches the page as ''.
		if (value == null)
			return null;
		return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	/// <summary>
	/// Builds a sample response with a fresh random user id and install true, in the JSON shape
	/// ParceSettingsFromBrowser reads.
	/// </summary>
	public static string GetInitResposeEditor()
	{
		InitRespose response = new InitRespose
		{
			locale = "uk",
			userId = System.Guid.NewGuid().ToString(),
			install = true,
		};

		return JsonConvert.SerializeObject(response);
	}

	public static void ParceSettingsFromBrowser(string jsonSettings)
	{
		responseSettings = JsonConvert.DeserializeObject<InitRespose>(jsonSettings);
		Debug.Log("Init Settings: " + responseSettings.install + " " + responseSettings.locale + " " + responseSettings.userId);
		WebGlLaunchType = responseSettings.install ? "install" : "launch";
		// A JSON null overrides the field's empty default, so it falls back to empty here.
		UrlParams = responseSettings.urlParams ?? string.Empty;
		PlayerPrefs.SetString("deviceId", responseSettings.userId);
		GameModel.Player.UseOldId();
	}
}

public class WebPaywallVideo
{
    public string locale;
}

public class WebPaywallInfo
{
	public Dictionary<string, WebPaywallItem> paywallInfo;
	public WebPaywallVideo paywallVideo;
	public string chosenPlacementId = string.Empty;
}

public class WebPaywallItem
{
	public string placementId;
	public string storeId;
	public string price;
	public int trialPeriod;
	public bool purchased;
	public WebSale sale;
}

public class WebSale
{
	public string price;
	public string percent;
}

public class InitParams
{
	public string locale;
	public CallbackSettings initCallback;
	public CallbackSettings regularCallback;
	public CallbackSettings launchCallback;
}

public class CallbackSettings
{
	public string gameobject;
	public string method;
}

public class InitRespose
{
	public string userId;
	public string locale;
	public bool install;
	public string urlParams = string.Empty;
}
