using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Time, JSON, disk and link helpers. Timestamps are unix seconds.
/// </summary>
public static class Utils
{
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static uint GetTimestamp()
	{
		return (uint)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	/// <summary>
	/// Local time of a unix timestamp.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(ulong timestamp)
	{
		return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
	}

	public static DateTime UnixTimeStampToDateTimeNow()
	{
		return UnixTimeStampToDateTime(GetTimestamp());
	}

	/// <summary>
	/// Seconds between local time and UTC.
	/// </summary>
	public static double GetTimeOffset()
	{
		return DateTimeOffset.Now.Offset.TotalSeconds;
	}

	public static bool IsValidJson(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		try
		{
			JToken.Parse(text);
			return true;
		}
		catch (JsonReaderException)
		{
			return false;
		}
	}

	/// <summary>
	/// Free space on the drive that holds Application.persistentDataPath.
	/// </summary>
	public static float GetFreeSpaceAvaliableInMegabytes()
	{
		string path = Path.GetFullPath(Application.persistentDataPath);
		DriveInfo drive = DriveInfo.GetDrives()
			.Where(d => path.StartsWith(d.RootDirectory.FullName))
			.OrderBy(d => d.RootDirectory.FullName.Length).Last();
		return drive.AvailableFreeSpace / (1024f * 1024f);
	}

	/// <summary>
	/// The "referral" parameter of an invite link, or null.
	/// </summary>
	public static string GetReferralCode(string url)
	{
		return string.IsNullOrEmpty(url) ? null : LinksUtils.ParceAppServerLink(url, "referral");
	}
}
