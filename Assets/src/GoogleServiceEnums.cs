/// <summary>
/// Codes for the Google game-service and ad plugins, from banner sizes and connection states to
/// room, match and quest status. A member with an explicit number keeps that value when an integer
/// is cast to the enum, so the order the members are written in does not matter. Members without
/// numbers count up from zero.
/// </summary>
public enum GADBannerSize {
    BANNER = 1,
    SMART_BANNER = 2,
    FULL_BANNER = 3,
    LEADERBOARD = 4,
    MEDIUM_RECTANGLE = 5
}
public enum GADInAppResolution {
    RESOLUTION_SUCCESS,
    RESOLUTION_FAILURE,
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
}
public enum GPAchievementState {
    STATE_UNLOCKED,
    STATE_REVEALED,
    STATE_HIDDEN
}
public enum GPAchievementType {
    TYPE_STANDARD,
    TYPE_INCREMENTAL
}
/// <summary>
/// The members are written in reverse but valued by number: TODAY is 0, WEEK 1 and ALL_TIME 2.
/// </summary>
public enum GPBoardTimeSpan {
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}
public enum GPCollectionType {
    GLOBAL,
    FRIENDS
}
public enum GPConnectionState {
    STATE_UNCONFIGURED,
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}
public enum GPGameRequestType
{
    TYPE_GIFT = 1,
    TYPE_WISH = 2
}
public enum GPLogLevel {
    VERBOSE,
    INFO,
    WARNING,
    ERROR
}
/// <summary>
/// The numbering has gaps: after 7 it jumps to 14 and 15, then to the 2000 range, so casting an
/// unlisted number such as 8 yields an unnamed value.
/// </summary>
public enum GP_AppStateStatusCodes {
    STATUS_OK = 0,
    STATUS_INTERNAL_ERROR = 1,
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    STATUS_DEVELOPER_ERROR = 7,
    STATUS_INTERRUPTED = 14,
    STATUS_TIMEOUT = 15,
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}
/// <summary>
/// Shares -1, 0 and 1 with AdroidActivityResultCodes, then adds game codes from 10001 up.
/// </summary>
public enum GP_GamesActivityResultCodes {
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
    RESULT_RECONNECT_REQUIRED = 10001,
    RESULT_SIGN_IN_FAILED = 10002,
    RESULT_LICENSE_FAILED = 10003,
    RESULT_APP_MISCONFIGURED = 10004,
    RESULT_LEFT_ROOM = 10005,
    RESULT_NETWORK_FAILURE = 10006,
    RESULT_SEND_REQUEST_FAILED = 10007,
    RESULT_INVALID_ROOM = 10008
}
public enum GP_InvitationType
{
    INVITATION_TYPE_REAL_TIME,
    INVITATION_TYPE_TURN_BASED
}
public enum GP_QuestSortOrder {
    SORT_ORDER_RECENTLY_UPDATED_FIRST,
    SORT_ORDER_ENDING_SOON_FIRST
}
public enum GP_QuestState {
    STATE_UPCOMING = 1,
    STATE_OPEN = 2,
    STATE_ACCEPTED = 3,
    STATE_COMPLETED = 4,
    STATE_EXPIRED = 5,
    STATE_FAILED = 6
}
/// <summary>
/// Has the same numbers as GP_RTM_PackageType, so the two convert by an integer cast.
/// </summary>
public enum GP_RTM_MessageType {
    Reliable = 0,
    Unreliable = 1
}
public enum GP_RTM_PackageType {
    RELIABLE = 0,
    UNRELIABLE = 1
}
public enum GP_RTM_ParticipantStatus {
    STATUS_NOT_INVITED_YET,
    STATUS_INVITED,
    STATUS_JOINED,
    STATUS_DECLINED,
    STATUS_LEFT,
    STATUS_FINISHED,
    STATUS_UNRESPONSIVE
}
public enum GP_RTM_RoomStatus {
    /// <summary>
    /// Sits below the room statuses at -1; the statuses themselves start at 0.
    /// </summary>
    ROOM_VARIANT_DEFAULT = -1,
    ROOM_STATUS_INVITING = 0,
    ROOM_STATUS_AUTO_MATCHING = 1,
    ROOM_STATUS_CONNECTING = 2,
    ROOM_STATUS_ACTIVE = 3
}
public enum GP_TBM_MatchStatus {
    MATCH_STATUS_AUTO_MATCHING = 0,
    MATCH_STATUS_ACTIVE = 1,
    MATCH_STATUS_COMPLETE = 2,
    MATCH_STATUS_EXPIRED = 3,
    MATCH_STATUS_CANCELED = 4
}
public enum GP_TBM_MatchTurnStatus {
    MATCH_TURN_STATUS_INVITED = 0,
    MATCH_TURN_STATUS_MY_TURN = 1,
    MATCH_TURN_STATUS_THEIR_TURN = 2,
    MATCH_TURN_STATUS_COMPLETE = 3
}
public enum GP_TBM_MatchesSortOrder {
    SORT_ORDER_MOST_RECENT_FIRST = 0,
    SORT_ORDER_SOCIAL_AGGREGATION = 1
}
