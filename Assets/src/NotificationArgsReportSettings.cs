using System;

/// <summary>
/// Report settings received from a dispatch, with the name of the code that got them.
/// </summary>
public class NotificationArgsReportSettings : EventArgs
{
	public readonly string source;
	public readonly ReportSettings reportSettings;

	public NotificationArgsReportSettings(string source, ReportSettings reportSettings)
	{
		this.source = source;
		this.reportSettings = reportSettings;
	}
}
