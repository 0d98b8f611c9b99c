/// <summary>
/// Statistic key types
/// </summary>
public enum StatisticTimedEvent
{
	/// <summary>
	/// Each value is posted together with a StatisticTimedEventState.
	/// </summary>
	Session,
	IntroMovie,
	Map,
	Level,
	Card,
    SecureModal,
    SettingsModal,
    Paywall,
    MainMenuStandalone,
}
