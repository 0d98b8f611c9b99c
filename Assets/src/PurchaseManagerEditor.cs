/*
 * Simulates the store billing flow with timed coroutines. Init waits one second and reports
 * billing support, which marks the manager initialized and requests inventory one second later; if
 * the paywall has items, products with random prices for every server SKU arrive three seconds
 * after that. A purchase posts the purchase-response notification at once, then after two seconds
 * marks every paywall item purchased, adds every chapter's extension tags and finishes through the
 * base class.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PurchaseManagerEditor : PurchaseManager
{
	private string sku;
    private bool process;

    public override bool IsProcessing
    {
        get { return process; }
    }

	public PurchaseManagerEditor()
	{
	}

    private IEnumerator WaitAndDoAction(System.Action p, float time)
    {
        yield return new WaitForSeconds(time);
        if (p != null) p();
    }

    public override void Init(string[] skus)
    {
        // A repeated Init reports support immediately, which restarts the inventory chain with the
        // SKUs already stored.
        if (isInited)
        {
            this.BillingSupportedEvent(new BillingResult(BillingResult.BillingResponce.Ok, string.Empty));
            return;
        }
        this.SkusFromServer = skus;
        StartCoroutine(WaitAndDoAction(() => this.BillingSupportedEvent(new BillingResult(BillingResult.BillingResponce.Ok, string.Empty)), 1.0f));
    }

    public override void BillingSupportedEvent(BillingResult result)
    {
		isInited = true;
        StartCoroutine(WaitAndDoAction(() => this.GetInventory(this.SkusFromServer), 1.0f));
    }

    protected override void GetInventory(string[] skus)
    {
        if (!this.isInited)
        {
            return;
        }
        if (GameModel.PaywallInfo.paywallItems.Count > 0)
        {
            StartCoroutine(WaitAndDoAction(() => this.InventoryRecieved(null), 3.0f));
        }
    }

    public override void InventoryRecieved(BillingResult result)
    {
        List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
        foreach (string sku in this.SkusFromServer)
        {
            // Integer Random.Range excludes the maximum, so prices span 10,000,000 to 39,999,999
            // micros, i.e. 10.00 to just under 40.00 in the fixed currency.
            products.Add(new GoogleProductTemplate()
            {
                PriceAmountMicros = Random.Range(10000000, 40000000),
                SKU = sku,
                PriceCurrencyCode = "UAH"
            });
        }
        GameModel.PaywallInfo.PacrePurchasesFromGooglePlay(products);
    }

	/// <summary>
	/// Does nothing before initialization; with isSecured true the same steps run only when the
	/// secure modal invokes its callback.
	/// </summary>
	public override void PurchaseProduct(string skuToBuy, bool isSecured = true)
	{
        if (!this.isInited)
        {
            return;
        }
        Debug.Log(skuToBuy);
		if (isSecured)
		{
			ModalManager.Instance.ShowSecureModal(delegate
			{
                GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
				NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.purchase, true, purchase, 0));
                this.process = true;
                sku = skuToBuy;
                StartCoroutine(WaitAndDoAction(Purchase, 2));
			});
		}
		else
		{
			GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
            NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE, new NotificationArgsGooglePurchase(PaywallProductType.purchase, true, purchase, 0));
            this.process = true;
            sku = skuToBuy;
            StartCoroutine(WaitAndDoAction(Purchase, 2));
		}
	}

    /// <summary>
    /// Unlocks everything whichever SKU was bought: the looked-up item, then all products, are
    /// marked purchased and every chapter's tags are appended.
    /// </summary>
    public void Purchase()
    {
        var products = GameModel.PaywallInfo.paywallItems.Values.ToList();
        var item = products.Find(c => c.storeId == sku);
        item.purchased = true;

        var list = GameModel.Map.course.chapters.Select(e => e.extensionTags).ToList();

        var allTags = new List<string>();

        foreach( var chapterTags in list)
        {
            allTags.AddRange(chapterTags);
        }

        GameModel.PaywallInfo.purchasedTags.AddRange(allTags);

        foreach (var product in products)
        {
            product.purchased = true;
        }
        base.VerifyPurchase(true);
        // The SKU and processing flag are cleared before PurchaseComplete and the payment
        // notification, so IsProcessing is already false when they run.
        sku = null;
        process = false;
        PurchaseComplete();
        NotificationCenter.Instance.PostNotification(null, NotificationName.ON_PAYMENT);
    }

	public override void RestorePurchases(bool isSecure = true)
	{
        Restore(isSecure);
	}

	/// <summary>
	/// Restoring is done as a regular purchase of one fixed SKU, with the secure modal when
	/// requested.
	/// </summary>
	private void Restore(bool isSecure = true)
	{
		PurchaseProduct(@"com.weldano.gp.1st.unlockall", isSecure);
	}
}
