/*
 * Manages the content files kept on the device. Awake creates the storage directories and lets
 * every content type complete transactions. InitOfflineData unpacks the bundled offline zip into
 * the data path and records that in PlayerPrefs. TryLoadHtmlPaywall unpacks a paywall zip once.
 * Files described by FileObject are checked and validated by MD5, saved, staged in a temp path and
 * moved into place. Init callbacks queue on a private event, which fires once after extraction or
 * after a failed load of the offline zip.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Braredex.Network.ContentUpdater;
using Velnezo.Paywall.Html;

public class Storage : MonoBehaviour, IStorage
{

    /// <summary>
    /// This value is treated as flags and combined with |=. It starts as Level, and Awake widens it
    /// to Course, Chapter and Level.
    /// </summary>
    private ContentType canCompleteTransaction = ContentType.Level;
    public ContentType CanCompleteTransaction
    {
        get
        {
            return canCompleteTransaction;
        }
    }

    public bool IsOfflineBuildExists {
        get {
            string path = PathUtils.OfflineDataPath;
            if (path.StartsWith("file://")) {
                path = path.Replace("file://", String.Empty);
            }

            return File.Exists(path);
        }
    }

    public bool IsOfflineDataInitialized {
        get {
            // Only the presence of the key matters. OnZipReceived sets it after a successful
            // extraction.
            return PlayerPrefs.HasKey("IsOfflineDataInitialized");
        }
    }

    private event Action OnInitialized;

    private void Awake()
	{
        AllowAllTransactions();
        FileUtils.EnsureDirectory(PathUtils.StorageDataPath);
        FileUtils.EnsureDirectory(PathUtils.StorageTempPath);
        FileUtils.EnsureDirectory(PathUtils.StoragePaywallVideoPath);
    }

    private void AllowAllTransactions()
    {
        SetTransactionCompletePolicy(ContentType.Course, ContentType.Chapter, ContentType.Level);
    }

	public void InitOfflineData(Action initComplete)
	{
		// Callbacks accumulate, so several calls made before extraction finishes all fire together
		// once.
		OnInitialized += initComplete;
		StartCoroutine(GetZippedData(PathUtils.OfflineDataPath, OnZipReceived));
	}


    public void HardResetJsons(Action onStorageReady)
    {
        // The whole jsons directory is deleted, then the offline data is extracted again.
        ClearJsons();
        InitOfflineData(onStorageReady);
    }

	private void ClearJsons()
	{
		if (Directory.Exists(PathUtils.StorageJsonPath))
		{
			Directory.Delete(PathUtils.StorageJsonPath, true);
		}

        FileUtils.EnsureDirectory(PathUtils.StorageJsonPath);
    }

    public void TryLoadHtmlPaywall()
    {
        // Nothing is loaded when the paywall is not allowed or when its index already exists.
        if (!PaywallHelper.CanLoadPaywall())
        {
            return;
        }

        if (PaywallHelper.IsIndexPaywallExist())
        {
            return;
        }
        StartCoroutine(GetZippedData(PathUtils.OfflinePaywallPath, OnHtmlPaywallZippedDataReceived));
    }

    private IEnumerator GetZippedData(string zippedDataPath, Action<byte[]> onZipReceived)
    {
        WWW www = new WWW(zippedDataPath);

        yield return www;
        if (www.error != null)
        {

            Debug.LogWarningStatistics(www.error);
            www.Dispose();
            // A failed load of the offline zip still fires the queued init callbacks, so callers
            // are not left waiting. The event is cleared before invoking. A failed paywall zip
            // load is only logged.
            if (onZipReceived == OnZipReceived && OnInitialized != null)
            {
                Action initialized = OnInitialized;
                OnInitialized = null;
                initialized();
            }
            yield break;

        }

        onZipReceived(www.bytes);
        www.Dispose();
    }

    private void OnZipReceived(byte[] fileBytes)
    {
        // Returning here skips the extraction, the PlayerPrefs flag and the init callbacks.
        if (String.IsNullOrEmpty(Application.persistentDataPath))
        {
            Debug.LogErrorStatistics("Application.persistentDataPath is null");
            return;
        }

        FileUtils.ExtractZipFileManual(fileBytes, PathUtils.StorageDataPath);

        PlayerPrefs.SetInt("IsOfflineDataInitialized", 1);

        if (OnInitialized != null)
        {
            OnInitialized();
            OnInitialized = null;
        }
    }

    private void OnHtmlPaywallZippedDataReceived(byte[] fileBytes)
    {
        if (String.IsNullOrEmpty(Application.persistentDataPath))
        {
            Debug.LogErrorStatistics("Application.persistentDataPath is null");
            return;
        }

        FileUtils.ExtractZipFileManual(fileBytes, PathUtils.StorageHtmlPaywallPath);
        PlayerPrefs.SetString(String.Empty, String.Empty);

    }


    /// <summary>
    /// Returns the files that are missing or whose MD5 differs from the expected one. An empty
    /// input gives an empty list.
    /// </summary>
    public List<FileObject> ExcludeExistingFiles(List<FileObject> list)
	{
		List<FileObject> listToDownload = new List<FileObject> ();
		foreach (FileObject f in list)
		{
            var fileObjPath = PathUtils.GetFileObjectDataPath(f);

            if (File.Exists(fileObjPath))
            {
                string md5 = FileUtils.GetMd5HashFromFile(fileObjPath);
                if (md5 != f.md5)
                {
                    listToDownload.Add(f);
                }
            }
			else
			{
				listToDownload.Add (f);
			}
		}
		return listToDownload;
	}

    public bool CheckJsonExists(string filename)
    {
        string jsonPath = PathUtils.GetJsonPathByFileName(filename);
        return File.Exists(jsonPath);
    }

    /// <summary>
    /// Checks every file without stopping early and deletes files whose MD5 does not match, so
    /// ExcludeExistingFiles lists them again. It returns true only if all files exist and match,
    /// and an empty list gives true.
    /// </summary>
    public bool ValidateFiles(List<FileObject> list)
    {
        bool result = true;
        foreach (FileObject f in list)
        {
            var fileObjPath = PathUtils.GetFileObjectDataPath(f);

            if (!File.Exists(fileObjPath))
            {
                result = false;               
            }
            else
            {
                string md5 = FileUtils.GetMd5HashFromFile(fileObjPath);
                if (md5 != f.md5)
                {
                    result = false;
                    File.Delete(fileObjPath);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Creates the parent directories and overwrites any existing file. Errors are logged and then
    /// rethrown to the caller.
    /// </summary>
    public void SaveToStorage(FileObject fileObj, byte[] bytes)
	{
        try
        {
            FileInfo file = new FileInfo(PathUtils.GetFileObjectDataPath(fileObj));
            file.Directory.Create();
            File.WriteAllBytes(file.FullName, bytes);
        }
        catch (Exception e)
        {
            Debug.LogErrorStatistics(e.Message + " " + e.StackTrace);
            throw;
        }
    }

    /// <summary>
    /// Same as SaveToStorage, but the file goes to the temp path so it can be moved into place
    /// later.
    /// </summary>
    public void SaveToTemporaryStorge(FileObject fileObject, byte[] fileBytes)
    {
        try
        {
            FileInfo file = new FileInfo(PathUtils.GetFileObjectTempPath(fileObject));
            file.Directory.Create();
            File.WriteAllBytes(file.FullName, fileBytes);
        }
        catch (Exception e)
        {
            Debug.LogErrorStatistics(e.Message + " " + e.StackTrace);
            throw;
        }

    }

    /// <summary>
    /// When no temp file exists nothing happens. An existing data file is deleted first because
    /// File.Move fails when the destination exists.
    /// </summary>
    public void MoveFileToActualStorage(FileObject fileObject)
    {
        try
        {
            if (!File.Exists(PathUtils.GetFileObjectTempPath(fileObject)))
            {
                return;
            }

            FileInfo file = new FileInfo(PathUtils.GetFileObjectDataPath(fileObject));
            file.Directory.Create();

            if (File.Exists(PathUtils.GetFileObjectDataPath(fileObject)))
            {
                File.Delete(file.FullName);
            }

            File.Move(PathUtils.GetFileObjectTempPath(fileObject), file.FullName);
        }
        catch (Exception e)
        {
            Debug.LogErrorStatistics(e.Message + " " + e.StackTrace);
            throw;
        }
    }

    /// <summary>
    /// Resets the value to None and then ORs in each argument, so calling it with no arguments
    /// blocks every type. Example: (Course, Level) gives Course | Level.
    /// </summary>
    public void SetTransactionCompletePolicy(params ContentType[] types)
	{
		canCompleteTransaction = ContentType.None;
		foreach (var type in types)
		{
			canCompleteTransaction |= type;
		}
	}
}
