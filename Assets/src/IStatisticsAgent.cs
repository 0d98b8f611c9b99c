/// <summary>
/// A base statistics sink that also accepts a ReportSettings object to apply.
/// </summary>
public interface IStatisticsAgent : IBaseStatisticsAgent
{
    void ApplyReportSettings(ReportSettings reportSettings);
}
