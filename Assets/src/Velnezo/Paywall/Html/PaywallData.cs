/*
 * Data objects for the page: ActivePanelData, ButtonData and RestoreData fill the init payload,
 * while UpdatePaywallData and PriceData describe one placement's update.
 */
namespace Velnezo.Paywall.Html
{
	public class ActivePanelData
	{
		public string placementId;
		public ButtonData button;
		
		public ActivePanelData()
		{
		}
		
		public ActivePanelData(string placementId, ButtonData buttonData)
		{
			this.placementId = placementId;
			this.button = buttonData;
		}
	}
	
	public class ButtonData
	{
		public string type;
		
		public ButtonData()
		{
		}
		
		public ButtonData(string type)
		{
			this.type = type;
		}
	}
	
	public class RestoreData
	{
		public string placementId;
		
		public RestoreData()
		{
		}
		
		public RestoreData(string placementId)
		{
			this.placementId = placementId;
		}
	}

	public class UpdatePaywallData
	{
		public PriceData price;
		public PriceData oldPrice;
		public string sale;
		public SalelInfo saleInfo;
		/// <summary>
		/// True whenever saleInfo is set, whatever the sale text holds.
		/// </summary>
		public bool IsItemWithSale {
			get { return saleInfo != null; }
		}
    }

	public class PriceData
	{
		public string currency;
		public float priceFloat;
		public string price {
			// Formats with up to two decimals in the current culture: 5f gives "5" and 2.5f gives
			// "2.5".
			get { return string.Format("{0:0.##}", priceFloat); }
		}
		public string storeId;
		public int trialPeriod;
	}
}
