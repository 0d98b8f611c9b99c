/*
 * Runs the game's startup: it sets up resolution, settings, crash reporting, language and player
 * identity, shows the loading screen, then starts loading. StartLoadApp chooses the loading
 * strategy. If offline data is already initialized it uses RegularMobile, otherwise InitMobile for
 * first-time setup. OnStorageReady later swaps in RegularMobile. VideoCallback forwards to
 * whichever strategy is current.
 */
using Braredex.Localization;
using UnityEngine;
using UnityEngine.CrashLog;
using UnityEngine.SceneManagement;

public class InitGame : MonoBehaviour
{
	private IVideoCallback strategy;

	/// <summary>
	/// Static, so crash reporting is set up only once per process even if the Init scene is loaded
	/// again.
	/// </summary>
	private static bool crashReportingInited;

	private void Start()
	{
		ResolutionManager.Create();
		GameModel.SettingsWrapper.Init();
		if (!crashReportingInited)
		{
			CrashReporting.Init(GameModel.SettingsWrapper.App.UnityCrashLogging, string.Empty, string.Empty);
			crashReportingInited = true;
			Velnezo.GoogleCloudMessage.GoogleCloudWrapper.Instance.RegisterAndCheckForNotifications();
		}
		// A missing saved language key counts as a first launch, which sets the system language
		// and generates a new player id.
		if (!PlayerPrefs.HasKey("CurrentLanguage"))
		{
			Localization.SetSystemLanguage();
			GameModel.Player.GenerateNewId();
		}
		else
		{
			GameModel.Player.UseOldId();
		}
		SceneLoader.Instance.ShowLoadingScreen();
		Debug.Log(Utils.GetFreeSpaceAvaliableInMegabytes());
		if (!NotEnoughtFreeeSpace())
		{
			StartLoadApp();
		}
	}

	private void StartLoadApp()
	{
		Holder.Create();
		GameModel.SettingsWrapper.Log();
		string version;
		GameModel.SetupLaunchType(out version);
		NotificationCenter.Instance.PostNotification(this, NotificationName.ON_APP_STARTED);
		if (Holder.Storage.IsOfflineDataInitialized)
		{
			strategy = new RegularMobile();
			strategy.Init();
		}
		else
		{
			strategy = new InitMobile();
			strategy.Init();
		}
	}

	private void OnStorageReady()
	{
		strategy = new RegularMobile();
		strategy.Init();
	}

	private bool NotEnoughtFreeeSpace()
	{
		if (DriveSpaceHandler.LimitOverheadError())
		{
			DriveSpaceHandler driveSpaceHandler = new DriveSpaceHandler();
			driveSpaceHandler.ShowLimitError(CheckFreeSpace);
			return true;
		}
		return false;
	}

	private void CheckFreeSpace()
	{
		// Retry callback for the space error: if space is still short, reload the Init scene to
		// restart everything.
		if (DriveSpaceHandler.LimitOverheadError())
		{
			SceneManager.LoadSceneAsync("Init", LoadSceneMode.Single);
		}
		else
		{
			StartLoadApp();
		}
	}

	public void VideoCallback()
	{
		// Stays null until StartLoadApp runs, so earlier callbacks are ignored.
		if (strategy != null)
		{
			strategy.VideoCallback();
		}
	}
}
