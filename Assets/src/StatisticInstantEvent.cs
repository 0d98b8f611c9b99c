/// <summary>
/// Statistic event types
/// </summary>
public enum StatisticInstantEvent
{
    /// <summary>
    /// Several members mirror NotificationName entries, but their values differ; for example,
    /// LocaleSwitch is 0 while ON_LOCALE_SWITCH is 18. Convert between them by name, not by
    /// casting.
    /// </summary>
    LocaleSwitch,
    AppMinimize,
    PaymentButtonClick,
    PaymentRequest,
    GooglePurchaseResponse,
    Payment,
    Dispatch,
    ABTestChange,
    PushTokenChange,
    LogInfo,
    LogWarning,
    LogError,
    LogCrash,
    WebLinkOpen,
    Modal,
    Init,
    LanguageLoadingFailed,
    StandaloneAction
}
