/// <summary>
/// Statistic param types
/// </summary>
public enum StatisticParam
{
    /// <summary>
    /// Members are numbered by position, so adding one anywhere but the end shifts every later
    /// value.
    /// </summary>
    Id,
    Url,
    Count,
    Type,
    Error,
    ErrorCode,
    Name,
    State,
    Success,
    Description,
    Details,
    CallStack,
    Source,
    Destination,
    Version,
    PreviousVersion,
    Scene,
    Offset,
    ScreenWidth,
    ScreenHeight,
    ScreenDpi,
    StartTime,
    CardTime,
    LaunchType,
    Level,
    CardsStarted,
    CardsEnded,
    LevelsStarted,
    LevelsEnded,
    CourseId,
    ChapterId,
    LevelId,
    CardId,
    Index,
    Points,
    Stars,
    Help,
    Continuous,
    Group,
    /// <summary>
    /// The members from _Timestamp to _ActiveTime start with an underscore, which sets them apart
    /// from the unprefixed parameters above.
    /// </summary>
    _Timestamp,
    _Network,
    _Locale,
    _AppVersion,
    _StartTime,
    _LoadingTime,
    _EndTime,
    _ActiveTime,
    /// <summary>
    /// The PE-prefixed ids cover session, level, card and paywall sessions, in that order.
    /// </summary>
    PESessionId,
    PELevelSessionId,
    PECardSessionId,
    PEPaywallSessionId,
    InitTime,
    TimeOffset
}
