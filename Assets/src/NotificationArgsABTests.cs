using System;
using System.Collections.Generic;

/// <summary>
/// The A/B test values that were applied.
/// </summary>
public class NotificationArgsABTests : EventArgs
{
	public readonly List<Dictionary<string,string>> abTests;

	public NotificationArgsABTests(List<Dictionary<string,string>> abTests)
	{
		this.abTests = abTests;
	}
}
