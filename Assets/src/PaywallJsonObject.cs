/*
 * Paywall and sale data read from server JSON. PaywallInfoJson holds the product map and a list of
 * sale scenarios. Each SalelInfo maps JSON keys onto its settings through JsonProperty names. Its
 * interval is read by SaleIntervalConverter, which can shift the times by the player's init time.
 * The timing checks compare the stored bounds with Utils.GetTimestamp() on every read, so their
 * results change as time passes without any update call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

[Serializable]
public class PaywallInfoJson : Json
{
	public uint modified;
	public string[] tags;
	public string status = String.Empty;

	/// <summary>
	/// list has no initializer and stays null when the JSON omits it; scenarios starts empty.
	/// </summary>
	public Dictionary<string, PaywallItem> list;
	public List<SalelInfo> scenarios = new List<SalelInfo>();
}

[Serializable]
public class PaywallItem
{
	public bool purchased;
	public string id = String.Empty;
	public string title = String.Empty;
	public string storeId = String.Empty;
	public string description = String.Empty;
	public string currencyCode = "USD";

	/// <summary>
	/// The JSON "price" key fills priceFloat; a null price is skipped, which leaves 0.
	/// </summary>
	[JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
	public float priceFloat;

	public string productType;
	public int trialPeriod;

	/// <summary>
	/// Copies only purchased, description and title from value; id, storeId, price, currency,
	/// productType and trialPeriod keep this item's own values. value must not be null.
	/// </summary>
	public void Merge(PaywallItem value) 
	{
		this.purchased = value.purchased;
		this.description = value.description;
		this.title = value.title;
	}
}

[Serializable]
public class SalelInfo
{
	public SaleState state;
	[JsonProperty(PropertyName = "percents", NullValueHandling = NullValueHandling.Ignore)]	public int overrideSalePercent;
	[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)] public string id;
	[JsonProperty(PropertyName = "priority", NullValueHandling = NullValueHandling.Ignore)] public int salePriority;
	[JsonProperty(PropertyName = "oldPlaceId", NullValueHandling = NullValueHandling.Ignore)] public string oldPlaceId;
	[JsonProperty(PropertyName = "newPlaceId", NullValueHandling = NullValueHandling.Ignore)] public string newPlaceId;

	[JsonProperty(PropertyName = "contentAccess", NullValueHandling = NullValueHandling.Ignore)] public ContentAccessType contentAccessType;
	[JsonProperty(PropertyName = "interval", NullValueHandling = NullValueHandling.Ignore)]
	[JsonConverter(typeof(SaleIntervalConverter))] public SaleInterval saleInterval;
	[JsonProperty(PropertyName = "timerType", NullValueHandling = NullValueHandling.Ignore)] public TimerType timerType;
	[JsonProperty(PropertyName = "modal", NullValueHandling = NullValueHandling.Ignore)] public SaleModalSettings modalSettings;
	[JsonProperty(PropertyName = "button", NullValueHandling = NullValueHandling.Ignore)] public SaleButton saleButton;
	[JsonProperty(PropertyName = "paywall", NullValueHandling = NullValueHandling.Ignore)] public SalePaywallSettings PaywallSettings;

	/// <summary>
	/// Both monthly ids map to SubMonth and the yearly id maps to SubYear; any other id, including
	/// null, falls through to Error.
	/// </summary>
	[JsonIgnore]
	public PaywallButtonType SaleType 
	{
		get
		{
			switch (oldPlaceId)
			{
				case "subscription1month_trial":
				case "subscription1month":
					return PaywallButtonType.SubMonth;
				case "subscription1year":
					return PaywallButtonType.SubYear;
				default:
					return PaywallButtonType.Error;
			}
		}
	}

	/// <summary>
	/// True whenever the end has not passed, so it is also true for a sale whose start is still
	/// ahead; SaleInterval.IsInProgress checks both bounds. saleInterval must be set.
	/// </summary>
	[JsonIgnore]
	public bool IsInProgress 
	{ 
		get { return !saleInterval.IsEnded; }
	}
}

/// <summary>
/// Orders by needHideOtherButtons alone, with false before true; both arguments must be non-null.
/// </summary>
public class NeedHideOtherButtonsComparer : IComparer<SalePaywallSettings>
{
	public int Compare(SalePaywallSettings x, SalePaywallSettings y)
	{
		return x.needHideOtherButtons.CompareTo(y.needHideOtherButtons);
	}
}

[Serializable]
public class SaleInterval 
{
	public ulong startTimestamp;
	public ulong endTimestamp;

	/// <summary>
	/// Both bounds are inclusive: with start 100 and end 200, a current timestamp of 200 counts as
	/// in progress and 201 does not.
	/// </summary>
	[JsonIgnore]
	public bool IsInProgress 
	{
		get
		{
			ulong currentTimestamp = Utils.GetTimestamp();
			return this.startTimestamp <= currentTimestamp && currentTimestamp <= this.endTimestamp;
		}
	}

	/// <summary>
	/// Strictly past the end: at the end timestamp itself, a sale is not yet ended.
	/// </summary>
	[JsonIgnore]
	public bool IsEnded 
	{
		get
		{
			return this.endTimestamp < Utils.GetTimestamp();
		}
	}	
}
public class SaleIntervalConverter : JsonConverter
{
	//we kept that in order to preserver compatibility with JSONs having isLocal flag (some payload should be still Serialized from the aggregator)
	public override void  WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		// Always writes isLocal false, so reading this output back treats start and end as
		// absolute, with no init-time shift.
		SaleInterval saleInterval = (SaleInterval) value;

		writer.WriteStartObject();
		writer.WritePropertyName("isLocal");
		writer.WriteValue(false);
		writer.WritePropertyName("start");
		writer.WriteValue(saleInterval.startTimestamp);
		writer.WritePropertyName("end");
		writer.WriteValue(saleInterval.endTimestamp);
		writer.WriteEndObject();
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		var jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
		var properties = jObject.Properties().ToList();

		// Properties are taken by position, not by name: the first is the local flag, the second
		// is start and the third is end. The JSON must keep that order and hold at least three
		// entries.
		ulong start = (ulong)properties[1].Value;
		ulong end = (ulong)properties[2].Value;

		// A local interval is relative to GameModel.Player.UserInitTime; for example, start 10 and
		// end 50 with an init time of 1000 become 1010 and 1050.
		if ((bool)( properties[0].Value) ) {
			uint userInitTime = GameModel.Player.UserInitTime;
			start = start + userInitTime;
			end = end + userInitTime;
		}
		
		return new SaleInterval() {startTimestamp = start, endTimestamp = end};
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(SaleInterval);
	}
}
	
[Serializable]
public class SaleModalSettings
{
	[JsonProperty(PropertyName = "hideTimer", NullValueHandling = NullValueHandling.Ignore)] public bool needHideTime;
	[JsonProperty(PropertyName = "repeat", NullValueHandling = NullValueHandling.Ignore)] public bool needReshow;
	[JsonProperty(PropertyName = "text", NullValueHandling = NullValueHandling.Ignore)] public string regularSaleModalMessage;
	[JsonProperty(PropertyName = "finishText", NullValueHandling = NullValueHandling.Ignore)] public string finishSaleModalMessage;
}

[Serializable]
public class SaleButton
{
	[JsonProperty(PropertyName = "text", NullValueHandling = NullValueHandling.Ignore)]
	public string buttonText;

	[JsonProperty(PropertyName = "inAppUrl", NullValueHandling = NullValueHandling.Ignore)]
	public string targetInAppUrl;

	[JsonProperty(PropertyName = "hideOldPrice", NullValueHandling = NullValueHandling.Ignore)]
	public bool isOldPriceInvisible;

	[JsonProperty(PropertyName = "hideNewPrice", NullValueHandling = NullValueHandling.Ignore)]
	public bool isNewPriceInvisible;

	[JsonProperty(PropertyName = "hideDiscount", NullValueHandling = NullValueHandling.Ignore)]
	public bool isDiscountInvisible;
}
	
[Serializable]
public class SalePaywallSettings
{
	[JsonProperty(PropertyName = "changeButton", NullValueHandling = NullValueHandling.Ignore)] 
	public bool needSwitchToButtonFromServer;
	
	[JsonProperty(PropertyName = "hideOtherButtons", NullValueHandling = NullValueHandling.Ignore)] 
	public bool needHideOtherButtons;
}
