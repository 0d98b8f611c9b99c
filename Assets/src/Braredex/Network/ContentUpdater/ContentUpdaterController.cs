/*
 * Component that drives the download queue. Launch subscribes to purchase and network events and
 * asks the network for the content dispatch. DispatchRecieved then creates a ContentLoader, seeds
 * the priority holder and calls Resume to start the first load. Each successful load reports its
 * state, fires CourceIsReady for a course, and chains to the next item. A failure or an empty
 * queue sets stopped, and so does low disk space, in Resume or after a load. Revoke restarts a
 * stopped updater or launches one that is not initialised; network changes, purchases and forced
 * level requests call it.
 */
using Newtonsoft.Json;
using UnityEngine;
using System;

namespace Braredex.Network.ContentUpdater
{
    public class ContentUpdaterController : MonoBehaviour, IContentUpdater
    {
        private const string TAG = "ContentUpdater ";
        private const bool ENABLE_LOG = false;

        [SerializeField]
        private ContentLoader contentLoader;
        [SerializeField]
        private ContentItem current;
        public event Action<UpdatetContentInfo> TransactionStateChanged;
        public event Action CourceIsReady;

        private IContentLoader contentLoaderNetwork;
        [SerializeField]
        private bool isInited;
        [SerializeField]
        private bool stopped;

        /// <summary>
        /// Set to true on low disk space; this class never sets it back.
        /// </summary>
        public bool StopedByMemory { get; private set; }

        [SerializeField]
        private ContentPriorityHolder contentPriorityHolder = new ContentPriorityHolder();

        void IContentUpdater.Stop()
        {
            Debug.Log("ContentUpdater Stop", ENABLE_LOG);
            // Resets both flags, so the next Revoke calls Launch and requests a fresh dispatch.
            // The loader, queue and map are discarded as well.
            stopped = false;
            isInited = false;
            if (contentLoader != null)
            {
                contentLoader.Clear();
                contentLoader = null;           
            }
            contentPriorityHolder = new ContentPriorityHolder();
            GameModel.Map.Clear();
        }

        bool IContentUpdater.ForceDownloadLevel(string levelId)
        {
            bool forceContentUpdateSuccessed = contentPriorityHolder.ForceDownloadLevel(levelId);
            // Revoke resumes a stopped updater so the forced item is picked up. If a load is
            // already running, the item is reached through the re-sort in GetNextItem.
            Revoke();
            return forceContentUpdateSuccessed;
        }

        bool IContentUpdater.IsLevelDownloading(string levelId)
        {
            // True only while that level is the item being loaded.
            return current != null && current.contentType == ContentType.Level && current.id == levelId;
        }

        public void Launch()
        {
            if (isInited)
            {
                return;
            }

            Debug.Log("ContentUpdater Launch", ENABLE_LOG);
            isInited = true;
            Holder.purchaseManager.purchaseComplete += PurchaseComplete;
            GlobalNetworkState.OnStateChanged += LauchIfNetworkStateChanged;

            contentLoaderNetwork = Holder.Network;
            // The loader and queue are created in DispatchRecieved, once this request answers.
            contentLoaderNetwork.SendContentDispatch(DispatchRecieved);
        }

        private void LauchIfNetworkStateChanged()
        {
            Revoke();
        }

        private void PurchaseComplete()
        {
            if (GameModel.PaywallInfo.HasAnyPurchase)
            {
                Revoke();
            }
        }

        public void Revoke()
        {
            // Low disk space returns early and leaves the flags unchanged.
            if (DriveSpaceHandler.LimitOverheadWarning())
            {
                return;
            }

            if (stopped)
            {
                Resume();
            }
            else if (!isInited)
            {
                Launch();
            }
        }

        private void DispatchRecieved(DispatchJsonObject jsonObject)
        {          
            if (jsonObject == null)
            {
                // A null dispatch leaves contentLoader unset and only marks the updater stopped.
                PauseUpdater();
                return;
            }

            contentLoader = new ContentLoader(contentLoaderNetwork, this);
            contentPriorityHolder.Init(jsonObject);
            Resume();
        }

        private void Resume()
        {
            if (DriveSpaceHandler.LimitOverheadWarning())
            {
                PauseUpdater();
                StopedByMemory = true;
                return;
            }
            
            // Without an argument nothing is removed, so after a failure the same head item is
            // tried again.
            current = contentPriorityHolder.GetNextItem();

            if (current != null)
            {
                ContentItemState(DownloadState.Loading);
                contentLoader.Load(current, CurrentLoaded);
            }
            else
            {
                PauseUpdater();
            }
        }

        private void ContentItemState(DownloadState state)
        {
            Debug.Log(TAG + current.id + " " + current.contentType + " " + state, ENABLE_LOG);
            if (TransactionStateChanged != null)
            {
                TransactionStateChanged(new UpdatetContentInfo(current.id, current.contentType, state));
            }
        }

        private void CurrentLoaded(bool response)
        {
            if (response)
            {
                ContentItemState(DownloadState.Loaded);
                if (current.contentType == ContentType.Course && CourceIsReady != null)
                {
                    CourceIsReady();
                }
                if (DriveSpaceHandler.LimitOverheadWarning())
                {
                    StopedByMemory = true;
                    PauseUpdater();
                }

                // Passing the finished item removes it and queues its children before the next
                // pick.
                current = contentPriorityHolder.GetNextItem(current);
                if (current != null)
                {
                    ContentItemState(DownloadState.Loading);
                    contentLoader.Load(current, CurrentLoaded);
                }
                else
                {
                    PauseUpdater();
                }
            }
            else
            {
                ContentItemState(DownloadState.NotLoaded);
                PauseUpdater();
            }
        }

        private void PauseUpdater()
        {
            // Only sets the flag; it does not cancel a load already in progress.
            stopped = true;
        }
    }
}
