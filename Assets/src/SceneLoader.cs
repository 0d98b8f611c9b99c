using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velnezo.Dashboard.CallOut;
using Velnezo.Paywall.Html;

/// <summary>
/// Changes scenes behind the loading screen and opens the paywall and the parent dashboard. The
/// GUI scene named with a scene is loaded once, additively, and stays; when it is already there,
/// its GUIStateSwitcher is switched to the new scene. The loader object holds the loading screen
/// and survives scene loads until AutoDestoroyLoading in the loaded scene destroys it; the next use
/// makes a new one.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	private const string SOURCE = "map";
	private const string DESTINATION = "webview";

	private static SceneLoader instance;
	private static string loadedGui;
	private static readonly PaywallController paywallController = new PaywallController();

	private GameObject loadingScreen;

	public static SceneLoader Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("SceneLoader");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SceneLoader>();
			}
			return instance;
		}
	}

	public static void Destroy()
	{
		if (instance != null)
		{
			Object.Destroy(instance.gameObject);
			instance = null;
		}
	}

	public void ShowLoadingScreen()
	{
		if (loadingScreen == null)
		{
			loadingScreen = Instantiate(Resources.Load<GameObject>("LoadingScreen"));
			loadingScreen.transform.parent = transform;
		}
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_LOADING_STARTED);
	}

	public void LoadScene(string scene, string gui = null, bool isContinuous = false)
	{
		ShowLoadingScreen();
		SceneManager.LoadScene(scene);
		if (gui == null)
		{
			return;
		}
		if (gui != loadedGui)
		{
			loadedGui = gui;
			SceneManager.LoadSceneAsync(gui, LoadSceneMode.Additive);
			return;
		}
		GUIStateSwitcher switcher = FindObjectOfType<GUIStateSwitcher>();
		if (switcher != null)
		{
			// The switcher outlives this loader, so it runs the wait for the scene itself.
			switcher.StartCoroutine(SwitchGuiState(switcher, isContinuous));
		}
	}

	private static IEnumerator SwitchGuiState(GUIStateSwitcher switcher, bool isContinuous)
	{
		yield return null;
		switcher.SwitchState(isContinuous);
	}

	public void LoadPaywall(PaywallSourceType source)
	{
		paywallController.ShowPaywallBySource(source);
	}

	/// <summary>
	/// Behind the parent gate once something was bought; before that, the paywall opened from the
	/// dashboard, which leads there after a purchase.
	/// </summary>
	public void ShowDashboard()
	{
		if (!GameModel.PaywallInfo.HasAnyPurchase)
		{
			LoadPaywall(PaywallSourceType.Dashboard);
			return;
		}
		ModalManager.Instance.ShowSecureModal(new ParentConfrirmData(SOURCE, DESTINATION, () =>
		{
			CallOutController.Instance.Clear();
			NotificationCenter.Instance.PostNotification(this, NotificationName.ON_PARENT_CORNER_STARTED);
			NativeTools.ShowWebView(LinksUtils.ParentDashboard);
		}));
	}
}
