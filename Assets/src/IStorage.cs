/*
 * Local content storage. Offline data is initialised through a callback, and files are written
 * either to permanent storage or to a temporary place from which they can be moved. Download lists
 * are filtered against stored files and validated, and transaction completion is tied to
 * ContentType flags.
 */
using Braredex.Network.ContentUpdater;
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IStorage
{
    void InitOfflineData(Action initComplete);
    void TryLoadHtmlPaywall();

    /// <summary>
    /// Возвращает список FileObject,
    /// Сравнивает каждый FileObject с существующим в указанном месте объектом.
    /// если существует, он не добавляется в список
    /// Сравнение идет по SHA1 ключу, если SHA1 ключ не имеется - происходит обычное сравнение имен.
    /// </summary>
    List<FileObject> ExcludeExistingFiles(List<FileObject> list);

    bool ValidateFiles(List<FileObject> list);

    /// <summary>
    /// Save file to permanent storage
    /// </summary>
    void SaveToStorage(FileObject fileObj, byte[] bytes);
    void SaveToTemporaryStorge(FileObject fileObject, byte[] fileBytes);
    void MoveFileToActualStorage(FileObject fileObject);

    bool IsOfflineDataInitialized { get; }
    bool CheckJsonExists(string filename);
    /// <summary>
    /// ContentType is a [Flags] enum, so callers can pass several values or one combined value such
    /// as Course | Level.
    /// </summary>
    void SetTransactionCompletePolicy(params ContentType[] types);
    /// <summary>
    /// The result is a flags value, so several kinds can be set at once; for example, Course |
    /// Chapter equals 3.
    /// </summary>
    ContentType CanCompleteTransaction { get; }
    bool IsOfflineBuildExists { get; }
    void HardResetJsons(Action onStorageReady);
}
