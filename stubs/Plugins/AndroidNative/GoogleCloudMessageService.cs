// Stands in for Stan's Assets' Google Cloud Messaging service: registration answers a generated token; there is no last push unless the Player (--push) or a test sets one.
using System;
using UnityEngine;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    public static Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult = delegate { };
    public static Action<string> ActionCouldMessageLoaded = delegate { };

    // The bundle text of the last push, as the device keeps it.
    public static string LastMessage;

    public void InitPushNotifications()
    {
    }

    public void RgisterDevice()
    {
        var token = Guid.NewGuid().ToString("N");
        NextFrame(() => ActionCMDRegistrationResult(new GP_GCM_RegistrationResult(token)));
    }

    public void LoadLastMessage()
    {
        NextFrame(() => ActionCouldMessageLoaded(LastMessage ?? string.Empty));
    }

    public void RemoveLastMessageInfo()
    {
        LastMessage = null;
    }
}

public class GP_GCM_RegistrationResult
{
    public GP_GCM_RegistrationResult(string registrationDeviceId)
    {
        RegistrationDeviceId = registrationDeviceId;
    }

    public string RegistrationDeviceId { get; private set; }
    public bool isSuccess { get { return !string.IsNullOrEmpty(RegistrationDeviceId); } }
}
