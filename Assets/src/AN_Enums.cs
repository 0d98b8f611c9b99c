/// <summary>
/// Codes for an Android plugin covering licensing, permissions, camera capture, in-app types, push
/// services and social events; members without explicit numbers count up from zero.
/// </summary>
public enum AN_Bool {
	Yes,
	No
} 
public enum AN_CameraCaptureType {
    Thumbnail,
    FullSizePhoto
}
public enum AN_InAppType {
    Consumable,
    NonConsumable,
    Subscription
}
public enum AN_LicenseRequestResult {
    RESULT_LICENSED = 0,
    RESULT_RETRY = 1,
    RESULT_NOT_LICENSED = 2,
    ERROR_CHECK_IN_PROGRESS = 3,
    ERROR_INVALID_PACKAGE_NAME = 4,
    ERROR_INVALID_PUBLIC_KEY = 5,
    ERROR_MISSING_PERMISSION = 6,
    ERROR_NON_MATCHING_UID = 7,
    ERROR_NOT_MARKET_MANAGED = 8,
    ERROR_UNKNOWN = 9
}
/// <summary>
/// Granted is 0, so a default-initialised value reads as granted.
/// </summary>
public enum AN_PermissionState {
    PERMISSION_GRANTED = 0,
    PERMISSION_DENIED = -1
}
public enum AN_PlusBtnAnnotation {
    ANNOTATION_NONE = 0,
    ANNOTATION_BUBBLE = 1,
    ANNOTATION_INLINE = 2
}
public enum AN_PlusBtnSize {
    SIZE_SMALL = 0,
    SIZE_MEDIUM = 1,
    SIZE_TALL = 2,
    SIZE_STANDARD = 3

}
public enum AN_PushNotificationService {
    Google,
    OneSignal,
	Parse
}

/// <summary>
/// Starts at 1, so zero, the default, matches no provider.
/// </summary>
public enum AN_SoomlaSocialProvider {
    FACEBOOK = 1,
    TWITTER = 2,
    GOOGLE = 3,
    INSTAGRAM = 4
}

public enum AN_SoomlaEventType {
    SOOMLA_EVENT_STARTED = 1,
    SOOMLA_EVENT_FINISHED = 2,
    SOOMLA_EVENT_CNACELED = 3,
    SOOMLA_EVENT_FAILED = 4
}
