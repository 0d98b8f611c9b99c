using UnityEngine;

/// <summary>
/// Where the game keeps its data. Storage folders lie under Application.persistentDataPath and end
/// with "/"; the offline zips lie in StreamingAssets and are read with WWW. A file object lives at
/// its path plus "." plus its type; JSON files live in the "jsons" folder of the data.
/// </summary>
public static class PathUtils
{
	public static string OfflineDataPath
	{
		get { return "file://" + Application.streamingAssetsPath + "/OfflineData.zip"; }
	}

	public static string OfflinePaywallPath
	{
		get { return "file://" + Application.streamingAssetsPath + "/OfflinePaywall.zip"; }
	}

	public static string StorageDataPath
	{
		get { return Application.persistentDataPath + "/Data/"; }
	}

	public static string StorageJsonPath
	{
		get { return StorageDataPath + "jsons/"; }
	}

	public static string StorageTempPath
	{
		get { return Application.persistentDataPath + "/Temp/"; }
	}

	public static string StorageHtmlPaywallPath
	{
		get { return Application.persistentDataPath + "/HtmlPaywall/"; }
	}

	public static string StorageTempHtmlPaywallPath
	{
		get { return StorageTempPath + "HtmlPaywall/"; }
	}

	public static string StoragePaywallVideoPath
	{
		get { return Application.persistentDataPath + "/PaywallVideo/"; }
	}

	public static string StorageEventsPath
	{
		get { return Application.persistentDataPath + "/Events/"; }
	}

	public static string GetJsonPathByFileName(string fileName)
	{
		return StorageJsonPath + fileName;
	}

	public static string GetJsonUrl(string fileName)
	{
		return "file://" + GetJsonPathByFileName(fileName);
	}

	public static string GetFileObjectDataPath(FileObject fileObject)
	{
		return StorageDataPath + fileObject.path + "." + fileObject.type;
	}

	public static string GetFileObjectTempPath(FileObject fileObject)
	{
		return StorageTempPath + fileObject.path + "." + fileObject.type;
	}

	public static string GetFilePathToLoad(FileObject fileObject)
	{
		return "file://" + GetFileObjectDataPath(fileObject);
	}

	/// <summary>
	/// The dispatch that Net saves last, per language and resolution.
	/// </summary>
	public static string OfflineDispatchFilename()
	{
		return "dispatch-" + Braredex.Localization.Localization.CurrentLocalization + "-" + GameModel.Player.ResolutionChoice + ".json";
	}

	public static string PaywallFileName()
	{
		return "paywall.json";
	}
}
