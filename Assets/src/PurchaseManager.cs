/*
 * Drives in-app billing through AndroidInAppPurchaseManager for loading products, buying and
 * restoring. It posts payment progress through NotificationCenter and sends results to the server
 * through Holder.Network for verification. Init loads the store; once billing setup finishes,
 * product details are requested, and a successful result sets isInited and passes the products to
 * GameModel.PaywallInfo. Purchases and restores do not start before isInited is set or while
 * skusToBuy has an entry. Each billing event handler subscribes just before its request and
 * unsubscribes on its first callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseManager : MonoBehaviour, IPurchaseManager {

    public event Action purchaseComplete;

    /// <summary>
    /// Set to true only by a successful InventoryRecieved. Init uses it to choose between loading
    /// the store and reloading the inventory.
    /// </summary>
    public bool isInited = false;

    string[] skus;

    /// <summary>
    /// Holds the SKU of the purchase in flight. Because PurchaseProduct refuses when it is
    /// non-empty, the shown flows keep at most one entry, and IsProcessing reads it as a busy flag.
    /// </summary>
    public readonly List<string> skusToBuy = new List<string>();

    List<GoogleProductTemplate> skuInfos = new List<GoogleProductTemplate>();

    public string[] SkusFromServer
    {
        get
        {
            return skus;
        }
        set
        {
            skus = value;
        }
    }

    public virtual bool IsProcessing
    {
        get
        {
            return skusToBuy.Count != 0;
        }
    }

    /// <summary>
    /// Stores the SKU list for later restores. On the first call it subscribes to setup and
    /// product-retrieval events, registers each non-empty SKU and loads the store with the app's
    /// purchase key.
    /// </summary>
    public virtual void Init(string[] skus)
    {
        this.skus = skus;

        if (isInited)
        {
            GetInventory(skus);
        }
        else
        {
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += BillingSupportedEvent;
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += InventoryRecieved; 
            foreach(string s in skus)
            {
                if (!string.IsNullOrEmpty(s))
                    AndroidInAppPurchaseManager.Instance.AddProduct(s);
            }
            AndroidInAppPurchaseManager.Instance.LoadStore(GameModel.SettingsWrapper.App.PurchaseKey);
        }
    }

    /// <summary>
    /// Unsubscribes itself so a later setup event cannot start another retrieval.
    /// InventoryRecieved, subscribed in Init, receives the product details.
    /// </summary>
    public virtual void BillingSupportedEvent(BillingResult result)
    {
        Debug.Log("BillingSupportedEvent");
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= BillingSupportedEvent;
        AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
    }

    /// <summary>
    /// Reload path used once the store is initialized: it re-registers the SKUs and requests
    /// details again.
    /// </summary>
    protected virtual void GetInventory(string[] skus)
    {
        Debug.Log("GetInventory " + skus.Length);
        foreach (string s in skus)
        {
            Debug.Log("sku " + s);
            if (!string.IsNullOrEmpty(s))
                AndroidInAppPurchaseManager.Instance.AddProduct(s);
        }
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += InventoryRecieved;
        AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
    }

    /// <summary>
    /// On failure isInited keeps its previous value and the error message is logged.
    /// </summary>
    public virtual void InventoryRecieved(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= InventoryRecieved;
        if(result.isSuccess)
        {
            isInited = true;
            skuInfos = AndroidInAppPurchaseManager.Instance.Inventory.Products;
            GameModel.PaywallInfo.PacrePurchasesFromGooglePlay(skuInfos);
        }
        else
        {
            Debug.LogErrorStatistics("Purchase manager error: " + result.message);
        }
    }

    /// <summary>
    /// Quietly ignored while a purchase is in flight or before initialization. The button-click
    /// notification is posted before the optional secure modal appears.
    /// </summary>
    public virtual void RestorePurchases(bool isSecured = true)
    {
        if (skusToBuy.Count > 0)
        {
            return;
        }
        else
        {
            if (!isInited)
            {
                return;
            }
        }

        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT_BUTTON_CLICKED, new NotificationArgsPayment(PaywallProductType.restore, string.Empty, PaywallPaymentStatus.active));
        if (isSecured)
        {
            ModalManager.Instance.ShowSecureModal(new ParentConfrirmData(ProcessRestore));
        }
        else
        {
            ProcessRestore();
        }
        
    }

    /// <summary>
    /// Re-registers every SKU and requests product details; the inventory's purchases are then
    /// handled by Restore.
    /// </summary>
    void ProcessRestore()
    {
        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT_REQUEST, new NotificationArgsPayment(PaywallProductType.restore, string.Empty, PaywallPaymentStatus.active));
        foreach (string s in skus)
        {
            AndroidInAppPurchaseManager.Instance.AddProduct(s);
        }
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += Restore;
        AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
    }

    /// <summary>
    /// On success it reports the billing response and sends all inventory purchases to the server,
    /// and VerifyRestore receives the verdict. On failure it posts code -1 with the message, clears
    /// the busy list and shows the error alert.
    /// </summary>
    public virtual void Restore(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= Restore;
        
        if (result.isSuccess)
        {
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.restore, true, null, 0, string.Empty));
            List<GooglePurchaseTemplate> purchases = AndroidInAppPurchaseManager.Instance.Inventory.Purchases;
            
            Holder.Network.SendPurchases(purchases, VerifyRestore);

        }
        else
        {
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.restore, false, null, -1, result.message));
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT, new NotificationArgsPayment(PaywallProductType.restore, string.Empty, PaywallPaymentStatus.failure));

            skusToBuy.Clear();
            ShowAlert(PurchaseMessage.Error);
        }
    }

    /// <summary>
    /// Rejects an empty SKU, or any request while another is in flight, and logs for example
    /// "SkusToBuy Error: sku_a [1]".
    /// </summary>
    public virtual void PurchaseProduct(string skuToBuy, bool isSecured = true)
    {
        if (string.IsNullOrEmpty(skuToBuy) || skusToBuy.Count > 0)
        {
            Debug.Log(string.Format("SkusToBuy Error: {0} [{1}]", skuToBuy, skusToBuy.Count));
            return;
        }

        if (!isInited)
        {
            return;
        }

        Debug.Log("Start Purchase " + skuToBuy);

        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT_BUTTON_CLICKED, new NotificationArgsPayment(PaywallProductType.purchase, skuToBuy, PaywallPaymentStatus.active));
        if (isSecured)
        {
            ModalManager.Instance.ShowSecureModal(() => { ProcessPurchase(skuToBuy); });
        }
        else
        {
            ProcessPurchase(skuToBuy);
        }
        
    }

    /// <summary>
    /// The SKU is recorded as in flight before the paywall lookup. Subscriptions use Subscribe and
    /// other products use Purchase, as decided by PaywallInfo.IsSubscription.
    /// </summary>
    private void ProcessPurchase(string skuToBuy)
    {
        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT_REQUEST, new NotificationArgsPayment(PaywallProductType.purchase, skuToBuy, PaywallPaymentStatus.active));
        skusToBuy.Add(skuToBuy);
        PaywallItem info = GameModel.PaywallInfo.GetPurchaseInfoByProductId(skuToBuy);
        if (info == null)
            return;
        
        AndroidInAppPurchaseManager.ActionProductPurchased += PuchaseSucceeded;
        if (GameModel.PaywallInfo.IsSubscription(info))
        {
            AndroidInAppPurchaseManager.Instance.Subscribe(skuToBuy);
            Debug.Log("Start Purchase Subscribe " + skuToBuy);

        }
        else
        {
            AndroidInAppPurchaseManager.Instance.Purchase(skuToBuy);
            Debug.Log("Start Purchase Item " + skuToBuy);
        }
    }

    /// <summary>
    /// On success the purchase goes to the server and VerifyPurchase finishes the flow. On failure
    /// it reports the billing response code and names the first in-flight SKU. It then clears the
    /// list and raises purchaseComplete, so listeners hear about failures too.
    /// </summary>
    public virtual void PuchaseSucceeded(BillingResult result)
    {

        AndroidInAppPurchaseManager.ActionProductPurchased -= PuchaseSucceeded;
    
        if (result.isSuccess)
        {
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.purchase, true, result.purchase, 0, string.Empty));
            Holder.Network.SendPurchase(result.purchase,VerifyPurchase);
        }
        else
        {
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.purchase, false, null, result.response, result.message));
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT, new NotificationArgsPayment(PaywallProductType.purchase, skusToBuy.Count > 0 ? skusToBuy[0] : string.Empty, PaywallPaymentStatus.failure));

            Debug.LogErrorStatistics("PurchaseFailed " + result.response + " " + result.message);
            skusToBuy.Clear();
            PurchaseComplete();
        }
    }

    public virtual void VerifyRestore(bool completed)
    {
        VerifyProductType(completed, PaywallProductType.restore);
    }

    public virtual void VerifyPurchase(bool completed)
    {
        VerifyProductType(completed, PaywallProductType.purchase);
    }
   
    protected void PurchaseComplete()
    {
        if (purchaseComplete != null)
            purchaseComplete();
    }

    /// <summary>
    /// Success raises purchaseComplete; failure shows the alert and logs. The final ON_PAYMENT
    /// names the SKU only for purchases. The list is cleared afterwards, so a verified purchase of
    /// "sku_a" posts (purchase, "sku_a", success) and then empties skusToBuy.
    /// </summary>
    public virtual void VerifyProductType( bool completed, PaywallProductType productType)
    {
        if (completed)
        {
            PurchaseComplete();
        }
        else
        {
            ShowAlert(PurchaseMessage.Error);
            Debug.LogErrorStatistics("VerifyPurchase error " + productType);
        }

        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT, new NotificationArgsPayment(productType, skusToBuy.Count > 0 && productType == PaywallProductType.purchase ? skusToBuy[0] : string.Empty, completed ? PaywallPaymentStatus.success : PaywallPaymentStatus.failure));
        skusToBuy.Clear();
    }

    /// <summary>
    /// The type argument is not read; every call shows the same localized error dialog.
    /// </summary>
    public void ShowAlert(PurchaseMessage type)
    {
        string caption = Braredex.Localization.Localization.GetString("Purchase error.");
        string buttonText = Braredex.Localization.Localization.GetString("OK");
        string text = Braredex.Localization.Localization.GetString("Purchases are currently unavailable. Please check your internet connection and try again!");
        AndroidMessage.Create(caption, text, buttonText);
    }
}
