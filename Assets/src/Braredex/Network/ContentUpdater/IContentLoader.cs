/*
 * The network side of content updates: it fetches dispatch data, the JSON of a content item as a
 * WWW, and lists of files. Each result is reported through a callback.
 */
namespace Braredex.Network.ContentUpdater
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public interface IContentLoader
    {
        void SendContentDispatch(Action<DispatchJsonObject> onReceived);

        void DownloadContentJson(ContentItem transaction, Action<WWW> onJsonReceived);

        void DownloadContentFiles(List<FileObject> files, Action<bool> onFilesDownloaded);
    }
}
