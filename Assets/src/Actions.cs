/// <summary>
/// String names for game actions such as idle, taps, swipes, drops and focus; because they are
/// constants, their values are compiled into every caller that uses them.
/// </summary>
public static class Actions 
{
    public const string IDLE = "idle";
    public const string ON_CARD_SUCCESS = "onCardSuccess";
    public const string ON_CARD_FAIL = "onCardFail";
    public const string ON_DEFAULT = "onDefault";
    public const string ON_RIGHT_TAP = "onRightTap";
    public const string ON_WRONG_TAP = "onWrongTap";
    public const string ON_SUCCESS_DROP = "onSuccessDrop";
    public const string ON_FAIL_DROP = "onFailDrop";
    public const string ON_TAP = "onTap";
    public const string ON_SWIPE = "OnSwipe";
    public const string ON_MISS_DROP = "onMissDrop";
    public const string ON_FOCUS = "onFocus";
}
