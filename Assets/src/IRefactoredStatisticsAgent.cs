/// <summary>
/// A statistics sink in which each instant or timed event arrives as a single typed argument
/// object.
/// </summary>
public interface IRefactoredStatisticsAgent
{
    void PostInstantEvent(InstantEvent argument);
    void PostTimedEvent(TimedEvent argument);
}
