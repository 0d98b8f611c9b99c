/*
 * Compares free storage in megabytes against fixed thresholds and shows a localized low-space
 * dialog. The warning threshold is 25 MB. The error threshold is 5 MB once PlayerPrefs holds
 * "IsOfflineDataInitialized", and 35 MB (30 + 5) before that. The warning dialog appears at most
 * once per session, and the error dialog every time it is requested.
 */
using UnityEngine;
using System;
using Braredex.Localization;

public class DriveSpaceHandler
{
    private const float SPACE_LIMIT_WARNING = 25;
    private const float SPACE_LIMIT_ERROR = 5;
    private const float UNPACK_OFFLINE_BUILD_SIZE = 30;

    /// <summary>
    /// Static, so the once-per-session limit holds across every instance.
    /// </summary>
    private static bool wasShownOnePerSession;

    public static bool LimitOverheadWarning()
    {
        return Utils.GetFreeSpaceAvaliableInMegabytes() < SPACE_LIMIT_WARNING;
    }

    public static bool LimitOverheadError()
    {
        if (PlayerPrefs.HasKey("IsOfflineDataInitialized"))
        { 
            return Utils.GetFreeSpaceAvaliableInMegabytes() < SPACE_LIMIT_ERROR;
        }
        return Utils.GetFreeSpaceAvaliableInMegabytes() < UNPACK_OFFLINE_BUILD_SIZE + SPACE_LIMIT_ERROR;
        
    }

    public void ShowLimitWarning()
    {
        if (wasShownOnePerSession)
        {
            return;
        }

        wasShownOnePerSession = true;
        CreateMessage();
    }

    public void ShowLimitError(Action callback)
    {
        var message = CreateMessage();
        // The callback runs when the dialog completes, whatever its result.
        message.ActionComplete += (result => { 
            if (callback != null) 
                callback();
        });
    }

    private AndroidMessage CreateMessage()
    {
        string title = Localization.GetString("Not enough memory.");
        string body = Localization.GetString("Clear some storage space to continue downloading.");
        string buttonOK = Localization.GetString("OK");
        AndroidMessage message = AndroidMessage.Create(title, body, buttonOK);

        return message;
    }
}
