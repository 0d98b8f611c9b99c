// Stands in for Stan's Assets' Google Play billing (AndroidInAppPurchaseManager and its templates): the store connects and lists the added products at a placeholder price, but takes no payment: every purchase answers unpaid and a restore finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static Action<BillingResult> ActionProductPurchased = delegate { };

    private readonly List<string> skus = new List<string>();

    public GoogleInventory Inventory { get; private set; }

    public AndroidInAppPurchaseManager()
    {
        Inventory = new GoogleInventory();
    }

    public void AddProduct(string sku)
    {
        if (!skus.Contains(sku)) skus.Add(sku);
    }

    public void LoadStore(string base64EncodedPublicKey)
    {
        // The key is ignored and setup always answers Ok here; the plug-in checks purchase
        // signatures against this public key.
        NextFrame(() => ActionBillingSetupFinished(new BillingResult(BillingResult.BillingResponce.Ok, "Setup successful.")));
    }

    public void RetrieveProducDetails()
    {
        Inventory.Products.Clear();
        Inventory.Purchases.Clear();
        foreach (var sku in skus)
        {
            // Every SKU gets a fixed 990000 micros, that is 0.99 USD, where Google Play reports
            // each product's own price and currency.
            Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, PriceAmountMicros = 990000, PriceCurrencyCode = "USD" });
        }
        NextFrame(() => ActionRetrieveProducsFinished(new BillingResult(BillingResult.BillingResponce.Ok, "Inventory loaded.")));
    }

    public void Purchase(string sku)
    {
        Debug.Log("Billing: purchase " + sku + " unpaid");
        var result = new BillingResult(BillingResult.BillingResponce.UserCancelled, "Unpaid: the billing stand-in takes no payment.");
        NextFrame(() => ActionProductPurchased(result));
    }

    public void Subscribe(string sku)
    {
        Purchase(sku);
    }
}

public class GoogleInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public static class BillingResponce
    {
        public const int Ok = 0;
        public const int UserCancelled = 1;
    }

    public BillingResult(int response, string message)
    {
        this.response = response;
        this.message = message;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; set; }
    public bool isSuccess { get { return response == BillingResponce.Ok; } }
}

public class GoogleProductTemplate
{
    public string SKU { get; set; }
    public long PriceAmountMicros { get; set; }
    public string PriceCurrencyCode { get; set; }
    // The project's AN_InAppType name (that enum is declared after this assembly).
    public string ProductType { get; set; } = "Subscription";
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string orderId;
    public string packageName;
}
