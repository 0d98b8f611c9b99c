/// <summary>
/// Message bus actions
/// </summary>
public enum NotificationName
{
    /// <summary>
    /// NOT_SET is 0, the default value, so a notification whose name was never assigned carries
    /// NOT_SET rather than a real event.
    /// </summary>
    NOT_SET,
    /// <summary>
    /// Members are numbered by position, so inserting a name above an existing one shifts every
    /// later value, and any value saved or sent as an integer would change.
    /// </summary>
    ON_LOG,
    ON_DISPATCH,
    ON_AB_TESTS_CHANGED,
    ON_REPORT_SETTING_RECIEVED,
    ON_APP_STARTED,
    ON_APP_MINIMIZED,
    ON_APP_UNPAUSED,
    ON_MAP_OPENED,
    ON_MAP_BUILT,
    ON_MAP_START,
    ON_MAP_CLOSED,
    ON_SECURE_OPENED,
    ON_SECURE_CLOSED,
    ON_SETTINGS_OPENED,
    ON_SETTINGS_CLOSED,
    ON_MODAL_OPENED,
    ON_MODAL_CLOSED,
    ON_LOCALE_SWITCH,
    ON_PUSH_TOKEN_CHANGED,
    ON_FAILURE_DROP,
    ON_SUCCESSFUL_DROP,
    ON_DRAG_OBJECT_START_DRAG,
    ON_DRAG_OBJECT_MOVE,
    ON_DRAG_OBJECT_STOP_DRAG,
    ON_DRAG_OBJECT_RETURN,
    ON_RIGHT_DROP,
    ON_WRONG_DROP,
    AFTER_ENGINE,
    ON_RIGHT_TAP_ACTION,
    ON_WRONG_TAP_ACTION,
    ON_TAP,
    ON_TAP_B,
    ON_TAP_E,
    ON_SWIPE,
    ON_CARD_PREPARE,
    ON_CARD_FAIL,
    ON_CARD_SUCCESS,
    ON_CARD_STARTED, //fire when time-limited card start 
    ON_CARD_TASK_SHOWN,
    ON_CARD_PAUSE,
    ON_CARD_RESUME,
    ON_CARD_ENDED,
    ON_CARD_CLOSED,
    ON_SHOW_HELP_BUTTON, // show help-button on top card
    ON_LEVEL_PREPARE,
    ON_LEVEL_STARTED,
    ON_LEVEL_ENDED,
    ON_LOADING_STARTED,
    ON_TUTORIAL_START,
    ON_PARENT_CORNER_STARTED,
    ON_PARENT_CORNER_ENDED,
    ON_INTRO_MOVIE_STARTED,
    ON_INTRO_MOVIE_ENDED,
    ON_CHARACTER_SELECT_STARTED,
    ON_CHARACTER_SELECT_ENDED,
    ON_APPSERVER_WEBLINK_STARTED,
    ON_HTML_PAYWALL_PREPARE,
    ON_HTML_PAYWALL_STARTED,
    ON_HTML_PAYWALL_ENDED,
    ON_PAYMENT_REQUEST,
    ON_PAYMENT_BUTTON_CLICKED,
    ON_PAYMENT,
    ON_PURCHESE_GOOGLE_RESPONSE,
    ON_STANDALONE_EVENT,
    DISABLE_MOVEMENT,
    ENABLE_MOVEMEN,
    ON_QUESTION,
    ON_WELDANO_ICON_CLICKED,
    ON_FACEBOOK_INVITE,
    ON_MODAL,
    ON_MAIN_MENU_STANDALONE_OPENED,
    ON_MAIN_MENU_STANDALONE_CLOSED,
	/// <summary>
	/// ON_INIT and ON_LANGUAGE_LOADING_FAILED share names with Init and LanguageLoadingFailed in
	/// StatisticInstantEvent, but the two enums are numbered independently, so casting between them
	/// gives different members.
	/// </summary>
	ON_INIT,
	ON_LANGUAGE_LOADING_FAILED
}
