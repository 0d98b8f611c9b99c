/*
 * Global lazily created singletons for the map, player, paywall info, content version, A/B test
 * manager and settings, each built on first access. The class also classifies the app launch once.
 * SetupLaunchType compares the version saved in PlayerPrefs with Application.version and checks
 * whether offline storage was initialized. It then saves the current version, so the next run
 * treats it as the previous one.
 */
using ABTests;
using UnityEngine;

public static class GameModel
{
    private static Map map;
    public static Map Map {
        get {
            if (map == null) {
                map = new Map();
            }
            return map;
        }
	}
    private static Player player;
	public static Player Player {
        get {
            if (player == null) {
                player = new Player();
			}
            return player;
        }
    }
    
    private static PaywallInfo paywallInfo;
    public static PaywallInfo PaywallInfo
    {
        get
        {
            if (paywallInfo == null)
            {
                paywallInfo = new PaywallInfo();
            }
            return paywallInfo;
        }
    }
    
    private static ContentVersion contentVersion;
    public static ContentVersion ContentVersion {
        get {
            if (contentVersion == null) {
              contentVersion = new ContentVersion();
			}
            return contentVersion;
        }
    }

    /// <summary>
    /// Stays None until SetupLaunchType runs; after that it is fixed for the rest of the process.
    /// </summary>
    private static LaunchType launchType = LaunchType.None;
    public static bool isInited = false;
    private static ABTests.IABTestManager abTestMnager;
    public static IABTestManager ABTestManager
    {
        get
        {
            var r = abTestMnager;
            if (r == null)
            {
                r = new ABTestManager();
                abTestMnager = r;
            }
            return r;
        }
    }

    private static SettingsWrapper settings;
    /// <summary>
    /// Unlike the other singletons, this one can be replaced through the setter.
    /// </summary>
    public static SettingsWrapper SettingsWrapper {
        get {
            if (settings == null) {
                settings = new SettingsWrapper();
			}
            return settings;
        }
        set {
            settings = value;
        }
    }

    private static string previousApplicationVersion = string.Empty;
    /// <summary>
    /// Only the first call computes launchType and returns the stored version through version, or
    /// an empty string if none was stored; later calls return Application.version.
    /// </summary>
    public static void SetupLaunchType(out string version)
    {
        if (launchType == LaunchType.None)
        {
            previousApplicationVersion = PlayerPrefs.GetString("Version");
            version = PlayerPrefs.GetString("Version");
            if (Holder.Storage.IsOfflineDataInitialized)
            {
                // With offline data present, only a non-empty stored version that differs counts
                // as Update. For example, stored 1.2 and running 1.3 gives Update, while an empty
                // or matching stored version gives Common.
                if (!string.IsNullOrEmpty(previousApplicationVersion) && Application.version != previousApplicationVersion)
                {
                    launchType = LaunchType.Update;
                }
                else
                {
                    launchType = LaunchType.Common;
                }

            }
            else
            {
                launchType = SettingsWrapper.hasPreviousFile ? LaunchType.Install : LaunchType.Reinstall;
            }
            // Written after classification, so later launches compare against this version.
            PlayerPrefs.SetString("Version", Application.version);
        }
        else
        {
            version = Application.version;
        }
    }

    public static string PreviousApplicationVersion
    {
        get
        {
            return previousApplicationVersion;
        }
    }
    public static LaunchType LaunchType
    {
        get
        {
            return launchType;
        }
    }
}
