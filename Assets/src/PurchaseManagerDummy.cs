/*
 * Implements IPurchaseManager without any billing, for builds where no store is used. It reports
 * no SKUs and never processing, and nearly every method has an empty body. PurchaseProduct is the
 * one active member: it raises purchaseComplete immediately, so callers continue as if a purchase
 * had finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseManagerDummy : MonoBehaviour, IPurchaseManager {

    public event Action<string, bool> chapterWasPurchased;
    public event Action purchaseComplete;

    /// <summary>
    /// The getter always returns null and the setter discards its value.
    /// </summary>
    public string[] SkusFromServer
    {
        get
        {
            return null;
        }
        set
        {

        }
    }

    public bool IsProcessing
    {
        get
        {
            return false;
        }
    }

    public void Init()
    {
       
    }

    public void GetInventory()
    {

    }

    public void BillingNotSupportedEvent(string obj)
    {
        
    }

    public void BillingSupportedEvent()
    {
        
    }

    public void Init(string[] skus)
    {
        
    }

    public void RestorePurchases(bool isSecure=true)
    {
        
    }

    public void AutoRestore()
    {
        
    }

    public void RestoreFailed(string error)
    {
        
    }

    public void Restore(List<GooglePurchaseTemplate> purchases, List<GoogleProductTemplate> skusInfos)
    {
        
    }

    public void InventoryRecieved(List<GooglePurchaseTemplate> purchases, List<GoogleProductTemplate> skuInfos)
    {
        
    }
  
    public void InventoryRecieveFailed(string error)
    {
    }

    /// <summary>
    /// Raises purchaseComplete synchronously for any SKU, including an empty one, with no
    /// verification or notifications.
    /// </summary>
    public void PurchaseProduct(string skuToBuy, bool isSecured=true)
    {
        if (purchaseComplete != null)
            purchaseComplete();
    }


    public void PuchaseSucceeded(GooglePurchaseTemplate obj)
    {
    }

    public void PurchaseFailed(String error, int responseCode)
    {
    }

    public void VerifyPurchase(bool completed)
    {
        
    }
    
    public void ShowAlert(PurchaseMessage type)
    {
        
    }

    public void CloseAlert()
    {
    }

    public void SubmitRestore(string buttonText)
    {
        
    }
}
