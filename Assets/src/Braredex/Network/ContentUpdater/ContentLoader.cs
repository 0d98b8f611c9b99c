/*
 * Downloads one content item (a course, chapter or level) at a time. Load requests its JSON, and
 * JsonLoaded copies the response. The StartLoad coroutine then saves the JSON to temporary
 * storage, deserializes it on a worker thread into the type for its contentType, drops files
 * already stored and requests the rest. When the files arrive, FilesDownloaded parses the object
 * into GameModel.Map and moves the JSON into actual storage; if a blocker is set, the JSON is only
 * queued in pending and no parse happens. Map and level notifications set and clear the blockers,
 * and clearing one flushes pending by moving those files.
 */
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Braredex.Network.ContentUpdater
{
    [Serializable]
    public class ContentLoader
    {
        /// <summary>
        /// The single in-flight load. Load overwrites item and callback, so responses for an
        /// earlier call are handled against the latest item and callback.
        /// </summary>
        public ContentItem item;
        public List<FileObject> pending = new List<FileObject>();
        public Action<bool> callback;
        private readonly IContentLoader contentLoaderNetwork;
        /// <summary>
        /// While true, finished course and chapter loads are deferred; set on ON_MAP_OPENED,
        /// cleared on ON_MAP_START.
        /// </summary>
        public bool mapEnterBlocker;
        /// <summary>
        /// While true, finished level loads are deferred; set on ON_LEVEL_PREPARE, cleared on
        /// ON_LEVEL_STARTED.
        /// </summary>
        public bool levelBlocker;
        private MonoBehaviour behaviour;

        public ContentLoader(IContentLoader contentLoaderNetwork, MonoBehaviour behaviour)
        {
            this.contentLoaderNetwork = contentLoaderNetwork;
            this.behaviour = behaviour;
            // Observers are registered with the given behaviour as owner, and nothing in this
            // class removes them.
            NotificationCenter.Instance.AddObserver(behaviour, OffChapterAndCourceTransactions, NotificationName.ON_MAP_OPENED);
            NotificationCenter.Instance.AddObserver(behaviour, OnChapterAndCourceTransactions, NotificationName.ON_MAP_START);
            NotificationCenter.Instance.AddObserver(behaviour, OnEnterLevelTransaction, NotificationName.ON_LEVEL_STARTED);
            NotificationCenter.Instance.AddObserver(behaviour, OffEnterLevelTransaction, NotificationName.ON_LEVEL_PREPARE);
        }

        /// <summary>
        /// Course and Chapter items check mapEnterBlocker, Level items check levelBlocker, and any
        /// other type throws.
        /// </summary>
        public bool CanComplete(ContentItem checkItem)
        {
            switch (checkItem.contentType)
            {
                case ContentType.Course:
                case ContentType.Chapter:
                    if (mapEnterBlocker)
                    {
                        return false;
                    }
                    break;
                case ContentType.Level:
                    if (levelBlocker)
                    {
                        return false;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return true;
        }

        private void OnEnterLevelTransaction(Notification obj)
        {
            levelBlocker = false;
            CompletePending();
        }

        private void OffChapterAndCourceTransactions(Notification obj)
        {
            mapEnterBlocker = true;
        }

        private void OnChapterAndCourceTransactions(Notification obj)
        {
            mapEnterBlocker = false;
            CompletePending();
        }

        private void OffEnterLevelTransaction(Notification obj)
        {
            levelBlocker = true;
        }

        public void Load(ContentItem item, Action<bool> callback)
        {
            this.item = item;
            this.callback = callback;
            contentLoaderNetwork.DownloadContentJson(item, JsonLoaded);
        }

        private void JsonLoaded(WWW response)
        {
            // A null response or an item cleared in the meantime reports failure through the
            // callback, if one is still set.
            if (response == null || item == null)
            {
                LoadedFailed();
                return;
            }

            // Text and bytes are read before Dispose releases the download.
            string text = response.text;
            byte[] bytes = response.bytes;
            response.Dispose();
            // Work continues as a coroutine on the owning MonoBehaviour, so that object must stay
            // active for the load to finish.
            behaviour.StartCoroutine(StartLoad(text, bytes));
        }

        private IEnumerator StartLoad(string text, byte[] bytes)
        {
            yield return null;

            // The raw JSON goes to temporary storage first. It reaches actual storage only after a
            // successful parse or a CompletePending.
            Holder.Storage.SaveToTemporaryStorge(item.JsonFileObj, bytes);

            // Deserialization runs off the main thread, and the coroutine waits for it. The switch
            // picks the concrete type that FilesDownloaded later casts jsonWithFiles back to.
            ThreadedAction asyncDeserialize = new ThreadedAction(() =>
            {
                switch (item.contentType)
                {
                    case ContentType.Course:
                        item.jsonWithFiles = JsonConvert.DeserializeObject<CourseJsonObject>(text);
                        break;
                    case ContentType.Chapter:
                        item.jsonWithFiles = JsonConvert.DeserializeObject<ChapterJsonObject>(text);
                        break;
                    case ContentType.Level:
                        item.jsonWithFiles = JsonConvert.DeserializeObject<LevelJsonObject>(text);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
            yield return behaviour.StartCoroutine(asyncDeserialize.WaitForComplete());

            List<FileObject> files = new List<FileObject>();
            ThreadedAction asyncExcludeFiles = new ThreadedAction(() =>
            {
                // Only files not already in storage are requested: if the JSON lists 5 files and 3
                // are stored, 2 are downloaded.
                files = Holder.Storage.ExcludeExistingFiles(item.jsonWithFiles.files.Values.ToList());
            });
            yield return behaviour.StartCoroutine(asyncExcludeFiles.WaitForComplete());

            contentLoaderNetwork.DownloadContentFiles(files, FilesDownloaded);
        }

        private void FilesDownloaded(bool response)
        {
            if (response && item != null && callback != null)
            {
                // When blocked, the map is not updated and only the JSON file is kept for a later
                // move.
                if (CanComplete(item))
                {
                    switch (item.contentType)
                    {
                        case ContentType.Course:
                            CourseJsonObject courceJsonObject = (CourseJsonObject) item.jsonWithFiles;
                            GameModel.Map.ParceCourse(courceJsonObject);
                            break;
                        case ContentType.Chapter:
                            ChapterJsonObject chapterJsonObject = (ChapterJsonObject) item.jsonWithFiles;
                            GameModel.Map.ParceChapter(chapterJsonObject);
                            break;
                        case ContentType.Level:
                            LevelJsonObject levelJsonObject = (LevelJsonObject) item.jsonWithFiles;
                            GameModel.Map.ParceLevel(levelJsonObject);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    Holder.Storage.MoveFileToActualStorage(item.JsonFileObj);
                }
                else
                {
                    // Pending entries are later only moved to actual storage by CompletePending;
                    // the map parse is not repeated for them.
                    pending.Add(item.JsonFileObj);
                }

                // Reports success even when completion was deferred, so the caller moves on to its
                // next item.
                callback.Invoke(true);
            }
            else
            {
                LoadedFailed();
            }
        }

        /// <summary>
        /// Null entries are skipped, and the list is cleared only after every move.
        /// </summary>
        public void CompletePending()
        {
            foreach (FileObject fileObject in pending.Where(fileObject => fileObject != null))
            {
                Holder.Storage.MoveFileToActualStorage(fileObject);
            }

            pending.Clear();
        }

        private void LoadedFailed()
        {
            // After Clear, failures go unreported because the callback is gone.
            if (callback != null)
            {
                callback.Invoke(false);
            }
        }

        public void Clear()
        {
            // Drops the callback and the pending files without moving them; the blockers and
            // notification observers are unchanged.
            callback = null;
            pending.Clear();
        }
    }
}
