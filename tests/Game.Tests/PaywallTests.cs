/*
 * Tests the paywall, the parent gates and the related modals on a live engine. Start removes the
 * root objects left by earlier tests, reinitialises the engine on a new folder, and sends every
 * log line into log. It also resets the paywall data, forces the yellow-buttons AB test, and
 * creates the objects the paywall looks up, then copies the offline HTML page into storage.
 * LoadPaywallData feeds a server-shaped response with four products, plus any sales, through the
 * parser. The tests then click or tap objects by path, hold gate numbers, and check the log lines,
 * the objects found and the notification states.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PaywallTests
{
	/// <summary>
	/// xUnit creates a new test-class instance for each test, so each test starts with an empty
	/// log.
	/// </summary>
	private readonly List<string> log = new List<string>();

	// The engine on a new data folder (online), with what the paywall finds in a running game: sounds, the input blocker, the network state, the purchase manager over the billing stand-in.
	private void Start()
	{
		// An earlier test's objects go as at a scene change, so their handlers leave the shared paywall data.
		foreach (GameObject old in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null))
		{
			// DestroyImmediate removes the objects now rather than at the end of the frame, so the
			// handlers are gone before the engine restarts.
			Object.DestroyImmediate(old);
		}
		EngineHost.Init(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), Host.Runner.FindRoot());
		// Unlike MiniGameLevel's filter, this keeps every log line, because the tests look for
		// plain log entries such as billing and webview calls.
		EngineHost.Log = log.Add;
		Host.Scenes.RegisterAll();
		GameModel.SettingsWrapper.Init();
		GameModel.PaywallInfo.Reset();
		// "Yellow" makes the native paywall and the sale alert show their Yellow buttons, which
		// the tests find by path.
		GameModel.ABTestManager.ApplyExternalABTests(new Dictionary<string, string> { { "PaywallButtonsType", "Yellow" } });
		NativeTools.isBusy = false;
		Object.Instantiate(Resources.Load("AudioProvider"));
		new GameObject("InputBlocker").AddComponent<InputBlocker>();
		new GameObject("GlobalNetworkState").AddComponent<GlobalNetworkState>().CheckState();
		Holder.purchaseManager = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
		string html = PathUtils.StorageHtmlPaywallPath;
		Directory.CreateDirectory(html);
		// The target is built by joining strings, so this relies on StorageHtmlPaywallPath ending
		// in a separator.
		File.Copy(Path.Combine(EngineHost.ProjectRoot, "Assets", "StreamingAssets", "OfflinePaywall", "index.html"), html + "index.html");
	}

	// The server's paywall data (all unpaid); the purchase manager then loads the store's prices.
	private static void LoadPaywallData(params SalelInfo[] sales)
	{
		var json = new PaywallInfoJson { status = "success", tags = new string[0], list = new Dictionary<string, PaywallItem>(), scenarios = sales.ToList() };
		foreach (string id in new[] { "subscription1month", "subscription1year", "subscription1month_trial", "subscription1year_60percent" })
		{
			// Each store id is the product id with "store." in front, for example
			// "subscription1year" becomes "store.subscription1year", the id the billing log lines
			// name.
			json.list[id] = new PaywallItem { id = id, storeId = "store." + id };
		}
		GameModel.PaywallInfo.ParcePurchasesFromServer(json);
		// Gives the purchase manager three frames to load the store prices.
		EngineHost.Frames(3);
	}

	[Fact]
	public void HtmlPaywallBuyFromLevelExitComesBackUnpaid()
	{
		Start();
		LoadPaywallData();

		SceneLoader.Instance.LoadPaywall(PaywallSourceType.LevelExit);
		EngineHost.Frames(2);
		// Opening from LevelExit starts the page with type "general" and then sends it the product
		// data.
		Assert.Contains(log, l => l.Contains("api.init") && l.Contains("\"type\":\"general\""));
		Assert.Contains(log, l => l.Contains("api.update") && l.Contains("store.subscription1year"));

		Assert.True(EngineHost.Click("WebViewPage/Yearly"));
		EngineHost.Frames(3);
		Assert.Contains(log, l => l.Contains("Billing: purchase store.subscription1year unpaid"));
		// The purchase comes back unpaid, so the paywall data still records no purchase.
		Assert.False(GameModel.PaywallInfo.HasAnyPurchase);

		Assert.True(EngineHost.Click("WebViewPage/Close"));
		EngineHost.Frames(2);
		// Closing the page destroys the webview object and releases the input blocker.
		Assert.Null(GameObject.Find("BraredexWebView"));
		Assert.False(InputBlocker.Instance.Blocked);
		// The page is sent the data without the month, the native buttons keep it.
		Assert.True(GameModel.PaywallInfo.data.ContainsKey("subscription1month"));
	}

	// The page's restore sends the store's purchases to the dispatch's purchase host, whose stand-in refuses them.
	[Fact]
	public void HtmlPaywallRestoreIsRefusedByThePurchaseHost()
	{
		Start();
		Holder.Create();
		LoadPaywallData();
		// The requests are checked inside the using block, before the server is disposed. The log
		// checks after it only read text that was already captured.
		using (var server = new Server.StubServer(EngineHost.ProjectRoot))
		{
			LinksUtils.ConfigurateLinks(new DispatchJsonObject { purchaseHost = server.BaseUrl });
			SceneLoader.Instance.LoadPaywall(PaywallSourceType.LevelExit);
			EngineHost.Frames(2);
			Assert.True(EngineHost.Click("WebViewPage/Restore"));
			EngineHost.Frames(10);
			// Restore must have posted to the server's /purchases/ path.
			Assert.Contains(server.Requests, r => r.StartsWith("POST /purchases/"));
		}
		Assert.Contains(log, l => l.Contains("VerifyPurchase error restore"));
		Assert.False(GameModel.PaywallInfo.HasAnyPurchase);
	}

	// PaywallABC over the GUI scene (its ModalManager holds the parent gate).
	private static void OpenNativePaywall()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("PaywallABC");
		// GUI is added on top of the paywall scene so that its ModalManager can open the parent
		// gate.
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		EngineHost.Frames(3);
	}

	// Presses and holds (a drag that stays put) the open parent gate's button with that number; a hold of one frame is a tap.
	private static void HoldGateNumber(int number, int frames = 10)
	{
		// Only active buttons count, and First throws if no button with that number is showing.
		NumberedComponent button = Object.FindObjectsOfType<NumberedComponent>().First(n => n.Number == number && n.gameObject.activeInHierarchy);
		Vector3 at = button.transform.position;
		// A drag that starts and ends at the same point is a press held for that many frames. The
		// extra 4 frames let the gate react to the release.
		EngineHost.Drag(at.x, at.y, at.x, at.y, frames);
		EngineHost.Frames(frames + 4);
	}

	private static void Tap(string path)
	{
		Vector3 at = GameObject.Find(path).transform.position;
		EngineHost.Tap(at.x, at.y);
		EngineHost.Frames(2);
	}

	private List<NotificationArgsModal.State> GateAnswers()
	{
		var answers = new List<NotificationArgsModal.State>();
		// The observer is registered on this test instance. Each ON_SECURE_CLOSED adds the modal's
		// closing state, so the list shows how many answers the gate gave.
		NotificationCenter.Instance.AddObserver(this, n => answers.Add(n.GetArgs<NotificationArgsModal>().state), NotificationName.ON_SECURE_CLOSED);
		return answers;
	}

	[Fact]
	public void NativePaywallShowsPricesAndBuysBehindTheParentGate()
	{
		Start();
		LoadPaywallData();
		OpenNativePaywall();
		Assert.Equal("USD 0.08/mo", GameObject.Find("PaywallABC/YellowYear/Price").GetComponent<TextMesh>().text);

		Assert.True(EngineHost.Click("PaywallABC/YellowYear/Wide"));
		EngineHost.Frames(2);
		// Clicking a product only opens the gate. No purchase is logged until the gate is passed.
		Assert.DoesNotContain(log, l => l.Contains("Billing: purchase"));
		// A 10-frame hold on 4 passes the gate, and the purchase then runs.
		HoldGateNumber(4);
		EngineHost.Frames(2);

		Assert.Contains(log, l => l.Contains("Billing: purchase store.subscription1year unpaid"));
		Assert.False(GameModel.PaywallInfo.HasAnyPurchase);
		// The Loading object must be gone once the unpaid answer is back.
		Assert.Null(GameObject.Find("PaywallABC/YellowYear/Loading"));
	}

	[Fact]
	public void HolderGateWrongNumberWaitsAndCloseRejects()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);
		List<NotificationArgsModal.State> answers = GateAnswers();
		bool confirmed = false;
		ModalManager.Instance.ShowSecureModal(() => confirmed = true);
		EngineHost.Frames(1);

		// 2 is a wrong number, and a one-frame hold on 4 is only a tap. Neither confirms, and the
		// gate sends no answer while it stays open.
		HoldGateNumber(2);
		HoldGateNumber(4, 1);
		Assert.False(confirmed);
		Assert.Empty(answers);

		Tap("GUI/Modals/ParentGate/CloseButton");
		Assert.False(confirmed);
		// Closing the gate sends exactly one Rejected answer and leaves no modal open.
		Assert.Equal(new[] { NotificationArgsModal.State.Rejected }, answers);
		Assert.False(ModalManager.Instance.HasModalOpened());
	}

	[Fact]
	public void CalculateGateTakesFourThenTwoAfterAWrongPair()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);
		List<NotificationArgsModal.State> answers = GateAnswers();
		bool confirmed = false;
		// The includeInactive argument is true because the calculate gate stays inactive until
		// Show is called.
		var gate = GameObject.Find("GUI/Modals").GetComponentInChildren<Weldano.View.ParentConfirm.ParentConfirmCalculateGUI>(true);
		gate.Show(new ParentConfrirmData(() => confirmed = true));
		EngineHost.Frames(40);

		// 2 then 4 is the wrong order. The 40 frames after it let the gate reset before the next
		// try.
		HoldGateNumber(2, 1);
		HoldGateNumber(4, 1);
		EngineHost.Frames(40);
		Assert.False(confirmed);

		// 4 then 2 passes, confirming once with a single Accepted answer.
		HoldGateNumber(4, 1);
		HoldGateNumber(2, 1);
		Assert.True(confirmed);
		Assert.Equal(new[] { NotificationArgsModal.State.Accepted }, answers);
	}

	[Fact]
	public void ServerGrayButtonsTestIsReportedAndSortsPaywallButtons()
	{
		Start();
		var reported = new List<Dictionary<string, string>>();
		// Each ON_AB_TESTS_CHANGED replaces the list with the full set of name and value pairs.
		NotificationCenter.Instance.AddObserver(this, n => reported = n.GetArgs<NotificationArgsABTests>().abTests, NotificationName.ON_AB_TESTS_CHANGED);

		// Gray replaces the Yellow value that Start applied.
		GameModel.ABTestManager.ApplyExternalABTests(new Dictionary<string, string> { { "PaywallButtonsType", "Gray" } });
		OpenNativePaywall();

		Assert.Contains(reported, t => t["name"] == "PaywallButtonsType" && t["value"] == "Gray");
		Assert.True(GameObject.Find("PaywallABC/GrayYear").activeSelf);
		// GameObject.Find only finds active objects, so this checks that no active YellowYear
		// exists.
		Assert.Null(GameObject.Find("PaywallABC/YellowYear"));
	}

	[Fact]
	public void SettingsMutesMusicAndOpensPrivacyBehindTheGate()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);
		ModalManager.Instance.ShowSettingsModal();
		EngineHost.Frames(1);

		Tap("GUI/Modals/SettingsModal/MusicButton");
		Assert.True(AudioProvider.BackgroundMusicPlayer.IsMute);

		// The license button waits behind the gate. The privacy page opens only after the hold on
		// 4.
		Tap("GUI/Modals/SettingsModal/LicenseButton");
		Assert.DoesNotContain(log, l => l.Contains("PrivacyPolicy"));
		HoldGateNumber(4);
		Assert.Contains(log, l => l.Contains("PrivacyPolicy.html"));
	}

	[Fact]
	public void FacebookLoginWaitsForTheParentGate()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);

		// The counters show how many times each callback ran.
		int done = 0, errors = 0;
		FacebookWrapper.Instance.Login(() => done++, error => errors++);
		EngineHost.Frames(2);
		Assert.DoesNotContain(log, l => l.Contains("FacebookPlatform: try login"));
		HoldGateNumber(4);
		Assert.Contains(log, l => l.Contains("FacebookPlatform: try login"));
		// The stand-in's login answers cancelled: the error comes back once, and no poll is left waiting.
		Assert.Equal(1, errors);
		Assert.Equal(0, done);
		// Exactly one cancelled line, which shows the login is not retried or polled afterwards.
		Assert.Single(log, l => l.Contains("FB: login cancelled"));
	}

	[Fact]
	public void SaleOfferCountsDownAndItsButtonOpensThePaywallForTheSalePlacement()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);
		// The sale started 10 before now and ends 3000 after. Read as seconds that is 50 minutes,
		// so after 70 frames the timer reads 00:49 or 00:50.
		ulong now = Utils.GetTimestamp();
		LoadPaywallData(new SalelInfo
		{
			id = "1", oldPlaceId = "subscription1year", newPlaceId = "subscription1year_60percent", overrideSalePercent = 60,
			saleInterval = new SaleInterval { startTimestamp = now - 10, endTimestamp = now + 3000 },
			modalSettings = new SaleModalSettings { regularSaleModalMessage = "Now %sale" }, saleButton = new SaleButton()
		});

		Assert.True(GameModel.PaywallInfo.SaleCheck());
		EngineHost.Frames(70);
		// "%sale" in the message is replaced by the override percent 60, giving "-60%".
		Assert.Equal("Now -60%", GameObject.Find("GUI/Modals/SalesAlert/StartText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Matches(@"^00:(49|50):\d\d$", GameObject.Find("GUI/Modals/SalesAlert/Timer").GetComponent<UnityEngine.UI.Text>().text);

		Assert.True(EngineHost.Click("GUI/Modals/SalesAlert/YellowButton/Wide"));
		EngineHost.Frames(3);
		// The sale button closes the alert and buys the discounted product id.
		Assert.False(ModalManager.Instance.HasModalOpened());
		Assert.Contains(log, l => l.Contains("api.buy(subscription1year_60percent)"));
	}

	[Fact]
	public void PaywallLinkOpensTheDownloadPaywallWhoseDownloadOpensTheStore()
	{
		Start();
		Braredex.AppServer.AppServer.ProcessLink("app://paywall", false);
		EngineHost.Frames(2);
		// The link opens the HTML paywall with type "download" instead of "general".
		Assert.Contains(log, l => l.Contains("api.init") && l.Contains("\"type\":\"download\""));

		Assert.True(EngineHost.Click("WebViewPage/Download"));
		EngineHost.Frames(2);
		Assert.Contains(log, l => l.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.velnezo.weldano"));
		// After the store URL opens, the page closes.
		Assert.Null(GameObject.Find("WebViewPage"));
	}

	[Fact]
	public void ServerCallMessageShowsTheNumberOnATabletAndCloses()
	{
		Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene("GUI");
		EngineHost.Frames(2);
		// A message of type "call" carries its number in the link's query.
		GameModel.Player.AddMessages(new List<ServerMessage> { new ServerMessage { type = "call", link = "app://phonecall?number=5550100" } });

		ModalManager.Instance.TryShowMessageFromServer();
		EngineHost.Frames(1);
		// The number shows in the Tablet layout, and that layout has no Ok button.
		Assert.Equal("5550100", GameObject.Find("GUI/Modals/CallAlert/Tablet/Number").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Null(GameObject.Find("GUI/Modals/CallAlert/Ok"));

		Tap("GUI/Modals/CallAlert/Close");
		Assert.False(ModalManager.Instance.HasModalOpened());
	}

	[Fact]
	public void PlayerOpensTheHtmlPaywallFromTheMapAndTheNativeOneFromTheTestButton()
	{
		// The first run on a new folder is a plain install. The second run reuses the same folder.
		string data = PlayerRun.NewDataFolder();
		PlayerRun.Run("frames 60\n", data: data); // a plain install: the map of the next launch unpacks the course's HTML paywall

		string output = PlayerRun.Run("frames 100\nclick GUI/MapGUI/ProgressBarButton\nframes 5\nclick WebViewPage/Close\nframes 5\n"
			+ "click GUI/MapGUI/TestAppServerButton\nframes 20\ndump\nclick PaywallABC/Close\nframes 60\ndump\n", data: data);

		Assert.Contains("HtmlPaywall/index.html", output);
		Assert.Contains("\"type\":\"download\"", output);
		Assert.Contains("HideWebView", output);
		// Only the first dump is taken while the native paywall is open, so its root line appears
		// exactly once.
		Assert.Single(output.Split('\n'), l => l.StartsWith("PaywallABC [RectTransform, ABTestButtonsSort]"));
		// Two spaces of indent mark YellowYear as a direct child of PaywallABC.
		Assert.Contains("  YellowYear [RectTransform, PaywallMapButtonYellow, ButtonResponser]", output);
	}
}
