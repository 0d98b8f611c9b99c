/*
 * A content updater that can be launched, revoked or stopped and can force or query a level
 * download. It raises events when a transaction changes and when a course is ready.
 */
namespace Braredex.Network.ContentUpdater
{
    using System;

    public interface IContentUpdater
    {
        event Action<UpdatetContentInfo> TransactionStateChanged;

        event Action CourceIsReady;

        bool StopedByMemory { get; }

        bool ForceDownloadLevel(string levelId);

        bool IsLevelDownloading(string levelId);

        void Launch();

        void Revoke();

        void Stop();
    }
}
