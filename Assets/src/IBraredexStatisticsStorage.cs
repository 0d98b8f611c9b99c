/*
 * A statistics event store that logs events, optionally as reporting points, and sends them by
 * reporting-point name. It also opens and closes paired level and card stacks and has a settable
 * pack limit.
 */
using System.Collections.Generic;

public interface IBraredexStatisticsStorage
{
    int CurrentEventId { get; }
    int NextEventId { get; }
    int ReportPackLimit { get; set; }

    void LogEvent(Dictionary<string, object> statEvent, bool isReportingPoint);
    void SendEvents(string reportingPointName);

    void OpenLevelStack(Dictionary<string, object> statEvent);
    void CloseLevelStack();

    void OpenCardStack(Dictionary<string, object> statEvent);
    void CloseCardStack();
}
