using System;
using System.Collections.Generic;
using Braredex.Network;

/// <summary>
/// Server addresses. Until a dispatch names them, every host is the one in the DISPATCH_HOST
/// environment variable, by default this machine; each dispatch received may name the hosts used
/// from then on.
/// </summary>
public static class LinksUtils
{
	private static string startDispatchHost;
	private static string regularDispatchHost;
	private static string filesHost;
	private static string configHost;
	private static string purchaseHost;

	public static string reportHost = DefaultHost;

	public static string ParentDashboard { get; private set; }

	/// <summary>
	/// Takes the hosts of a dispatch; an empty one keeps the host in use.
	/// </summary>
	public static void ConfigurateLinks(DispatchJsonObject dispatch)
	{
		startDispatchHost = HostOrDefault(dispatch.startDispatchHost, startDispatchHost);
		regularDispatchHost = HostOrDefault(dispatch.regularDispatchHost, regularDispatchHost);
		filesHost = HostOrDefault(dispatch.filesHost, filesHost);
		configHost = HostOrDefault(dispatch.configHost, configHost);
		purchaseHost = HostOrDefault(dispatch.purchaseHost, purchaseHost);
		reportHost = HostOrDefault(dispatch.reportHost, reportHost);
		ParentDashboard = HostOrDefault(dispatch.dashboardHost, ParentDashboard);
	}

	private static string DefaultHost
	{
		get { return Environment.GetEnvironmentVariable("DISPATCH_HOST") ?? "http://127.0.0.1:8080"; }
	}

	private static string HostOrDefault(string host, string current)
	{
		return string.IsNullOrEmpty(host) ? current : host.TrimEnd('/');
	}

	/// <summary>
	/// The dispatch is given per language, so the URL names it.
	/// </summary>
	public static string GetDispatchUrl(Net.DispatchType type)
	{
		string host = type == Net.DispatchType.Regular ? regularDispatchHost : startDispatchHost;
		return (host ?? DefaultHost) + "/dispatch/" + type.ToString().ToLower() + "?locale=" + Braredex.Localization.Localization.CurrentLocalization;
	}

	public static string GetFullPath(string uri)
	{
		return (configHost ?? DefaultHost) + "/" + uri;
	}

	public static string GetFileObjectLink(FileObject fileObject)
	{
		return (filesHost ?? DefaultHost) + "/" + fileObject.path + "." + fileObject.type;
	}

	/// <summary>
	/// The player's purchase record: fetched by GET, verified by a POST of the store's purchases.
	/// </summary>
	public static string GetPurchaseUrl()
	{
		return (purchaseHost ?? DefaultHost) + "/purchases/" + GameModel.Player.deviceId;
	}

	public static string GetRefferalCodeUrl(string referralCode)
	{
		return (regularDispatchHost ?? DefaultHost) + "/referral/" + Uri.EscapeDataString(referralCode);
	}

	/// <summary>
	/// The query parameters of a link such as "app://locale?switch=en".
	/// </summary>
	public static Dictionary<string, string> ParceAppServerLink(string link)
	{
		var parameters = new Dictionary<string, string>();
		int queryStart = link.IndexOf('?');
		if (queryStart < 0)
		{
			return parameters;
		}
		foreach (string pair in link.Substring(queryStart + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int equals = pair.IndexOf('=');
			string key = equals < 0 ? pair : pair.Substring(0, equals);
			parameters[Uri.UnescapeDataString(key)] = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1));
		}
		return parameters;
	}

	/// <summary>
	/// One query parameter of a link, or null when the link has none of that name.
	/// </summary>
	public static string ParceAppServerLink(string link, string key)
	{
		string value;
		return ParceAppServerLink(link).TryGetValue(key, out value) ? value : null;
	}
}
