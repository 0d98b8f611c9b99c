/*
 * Holds level and card counts as strings for the page's game section; every paywall in this code
 * passes the same fixed "1000", "2", "5000", "15".
 */
namespace Velnezo.Paywall.Html
{
	public class GameData
	{
		public string levelsCount;
		public string levelsOpened;
		public string cardsCount;
		public string cardsOpened;

		public GameData()
		{
		}

		public GameData(string levelsCount, string levelsOpened, string cardsCount, string cardsOpened)
		{
			this.levelsCount = levelsCount;
			this.levelsOpened = levelsOpened;
			this.cardsCount = cardsCount;
			this.cardsOpened = cardsOpened;
		}
	}
}
