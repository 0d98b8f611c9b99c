/*
 * Defines the string names of actions raised by cards, taps, focus and drag-and-drop onto zones.
 * It also maps the two card notifications to their action names.
 */
using UnityEngine;

public static class ActionsBind {
    public const string DEFAULT = "default";

    public const string ON_CARD_SUCCESS = "onCardSuccess";
    public const string ON_CARD_FAIL = "onCardFail";

    public const string ON_DEFAULT = "onDefault";
    public const string ON_RIGHT_TAP = "onRightTap";
    public const string ON_WRONG_TAP = "onWrongTap";
    public const string AFTER_RIGHT_TAP = "afterRightTap";
    public const string AFTER_WRONG_TAP = "afterWrongTap";
    public const string ON_FOCUS = "onFocus";
    public const string ON_MISS_DROP = "onDropOutsideDropZone";
    /// <summary>
    /// ON_DROP_RIGHT_ZONE_IDLE holds the same text as ON_DROP_RIGHT_OBJECT_IDLE, and
    /// ON_DROP_WRONG_DROP_ZONE the same as ON_DROP_WRONG_OBJECT_IDLE, so each pair compares equal
    /// and cannot appear as two case labels in one switch.
    /// </summary>
    public const string ON_DROP_RIGHT_ZONE_IDLE = "onDropRightDropZoneIdle";
    public const string ON_DROP_WRONG_DROP_ZONE = "onDropWrongDropZoneIdle";
    public const string ON_FAIL_DROP = "onDropWrongDropZone";
    public const string ON_SUCCESS_DROP = "onDropRightDropZone";
    public const string ON_TAP_IN_DROP_ZONE = "onTapInDropZone";

    public const string ON_DROP_RIGHT_OBJECT_IDLE = "onDropRightDropZoneIdle";
    public const string ON_DROP_WRONG_OBJECT_IDLE = "onDropWrongDropZoneIdle";
    public const string ON_RIGHT_DROP_IN_ZONE = "onDrop";
    public const string ON_WRONG_DROP_IN_ZONE = "onWrongDrop";
    public const string ZONE_ON_TAP = "onTap";

    /// <summary>
    /// Only ON_CARD_SUCCESS and ON_CARD_FAIL map to action names; every other notification returns
    /// null, so callers must check for it.
    /// </summary>
    public static string ActionFromNotification(NotificationName notificationName) {
        switch (notificationName) {
            case NotificationName.ON_CARD_SUCCESS:
                return ON_CARD_SUCCESS;

            case NotificationName.ON_CARD_FAIL:
                return ON_CARD_FAIL;

            default:
                return null;
        }
    }
}
