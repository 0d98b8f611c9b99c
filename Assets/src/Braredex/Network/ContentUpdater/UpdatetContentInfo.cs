/*
 * Payload for TransactionStateChanged, holding one item's id, content type and download state at
 * one moment.
 */
namespace Braredex.Network.ContentUpdater
{
    public class UpdatetContentInfo
    {
        public string contentId;
        public DownloadState downloadState;
        public ContentType contentType;

        public UpdatetContentInfo(string contentId, ContentType contentType, DownloadState downloadState)
        {
            this.contentId = contentId;
            this.contentType = contentType;
            this.downloadState = downloadState;
        }
    }

    
}
