/*
 * Static holder that creates the app's services once, as children of one GameObject kept across
 * scene loads. Create makes child objects for storage, the content updater, network, the resource
 * loader and others. It then adds GlobalNetworkState and the purchase manager, checks the network
 * state, and finally posts ON_INIT. ResourceLoader, Storage, WebTools and Network throw
 * NullReferenceException while unset. ContentUpdater returns its field as is, and DevSetting adds
 * its component on first access.
 */
using Braredex.Network.ContentUpdater;
using UnityEngine;
using System;
using Braredex.Network;

public class Holder
{
    private static IResourcesLoader resourceLoader;
    private static IStorage storage;
    private static WebTools webTools;
    private static DevSetting devSetting;
    private static Net network;
    private static IContentUpdater contentUpdater;
    public static IPurchaseManager purchaseManager;

    public static GameObject HolderGameobject { get; private set; }

    public static IResourcesLoader ResourceLoader
    {
        get
        {
            if (resourceLoader != null)
            {
                return resourceLoader;
            }
            throw new NullReferenceException("Holder don't exist");
        }
    }

    public static IStorage Storage
    {
        get
        {
            if (storage != null)
            {
                return storage;
            }
            throw new NullReferenceException("Holder don't exist");
        }
    }

    public static WebTools WebTools
    {
        get
        {
            if (webTools != null)
            {
                return webTools;
            }
            throw new NullReferenceException("Holder don't exist");
        }
    }

    public static DevSetting DevSetting
    {
        // Lazily adds the component, so HolderGameobject must already exist, meaning Create has
        // run.
        get { return devSetting ?? (devSetting = HolderGameobject.AddComponent<DevSetting>()); }
    }

    public static Net Network
    {
        get
        {
            if (network != null)
            {
                return network;
            }
            throw new NullReferenceException("Holder don't exist");
        }
    }

    public static IContentUpdater ContentUpdater
    {
        get
        {
            return contentUpdater;
        }
    }

    public static ConditionalSystem ConditionalSystem { get; private set; }

    public static void Create()
    {
        // A repeated call does nothing, so services are created only once.
        if (HolderGameobject != null)
        {     
            return;
        }

        HolderGameobject = new GameObject("Holder");
        // Child objects are parented to this one, so they survive scene loads too.
        GameObject.DontDestroyOnLoad(HolderGameobject);

        SetDebugTools();
        
        CreateInnerGameobject("FacebookMono").AddComponent<FacebookMono>();
        storage = CreateInnerGameobject("Storage").AddComponent<Storage>();
        // The updater is created before the network service, which is safe because it reads
        // Holder.Network only in Launch.
        contentUpdater = CreateInnerGameobject("ContentUpdaterController").AddComponent<ContentUpdaterController>();
        network = CreateInnerGameobject("Network").AddComponent<Net>();
        resourceLoader = CreateInnerGameobject("ResourceLoader").AddComponent<LoadBase>();
        ConditionalSystem = new ConditionalSystem();
        CreateInnerGameobject("ReportCenter").AddComponent<ReportCenter>();
        GameObject.Instantiate(Resources.Load("AudioProvider"));
      
        GlobalNetworkState globalNetworkState = HolderGameobject.AddComponent<GlobalNetworkState>();

        SetPurchaseManager();
        // The purchase manager exists before the network check, since ContentUpdaterController
        // subscribes to purchaseComplete during Launch.
        globalNetworkState.CheckState();

        // Posted last, so ON_INIT observers find every service already assigned.
        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_INIT);
    }

    private static GameObject CreateInnerGameobject(string name)
    {
        return new GameObject(name) { transform = { parent = HolderGameobject.transform } };
    }

    private static void SetDebugTools()
    {
    }

    private static void SetPurchaseManager()
    {
        GameObject purchaseManagerGameobject = CreateInnerGameobject("PurchaseManager");
        
        purchaseManager = purchaseManagerGameobject.AddComponent<PurchaseManager>();
    }
}
