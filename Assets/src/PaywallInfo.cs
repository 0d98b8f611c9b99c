/*
 * Holds store paywall state: items keyed by placement id with prices and purchased flags,
 * purchased content tags, and an optional sale controller. ParcePurchasesFromServer does the
 * parsing. It stores the server status and stamp, merges server items into paywallItems, marks
 * chapter1 purchased, and spreads any subscription or unlock-all purchase to every item. It then
 * starts or clears sales, sets isParced and hands store ids to the purchase manager.
 * PacrePurchasesFromGooglePlay later copies store prices onto matching items and calls
 * FormPaywallData, which builds display data per placement, stores it in data and passes it to
 * AllDataLoaded handlers.
 */
using System;
using System.Collections.Generic;
using Braredex.Network;
using Velnezo.Paywall;
using System.Linq;
using Velnezo.Paywall.Html;

public class PaywallInfo
{
    #region const
    /// <summary>
    /// placement IDs
    /// </summary>
    public const string SUB_TMP = "subscription_tmp";
    public const string SUB_MONTH = "subscription1month";
    public const string SUB_MONTH_TRIAL = "subscription1month_trial";
    public const string SUB_MONTH_NO_SALE = "subscription1month_nonsale";
    public const string UNLOCK_ALL = "unlockAll";
    public const string UNLOCK_ALL_NO_SALE = "unlockAll_nonsale";
    public const string SUB_YEAR = "subscription1year";
    public const string SUB_YEAR_60 = "subscription1year_60percent";
    public const string SUB_YEAR_70 = "subscription1year_70percent";
    public const string SUB_YEAR_NO_SALE = "subscription1year_nonsale";
    public const string CHAPTER_ONE = "chapter1";
    #endregion const
    /// <summary>
    /// Placement ids that count as subscriptions when parsing decides whether one purchase unlocks
    /// every item; filled by the static constructor and excludes SUB_YEAR_60, SUB_YEAR_70 and
    /// CHAPTER_ONE.
    /// </summary>
    private static readonly string[] subscriptionPlacementIds;
    private static readonly string[] unlockAllPlacementIds;

    /// <summary>
    /// html data from purchase info json
    /// </summary>
    public Dictionary<string, UpdatePaywallData> data;
    public string chapterFocusfromPaywall;
    /// <summary>
    /// json parsed
    /// </summary>
    public bool isParced;
    /// <summary>
    /// Stamp of the last parsed server response; IsNeedUpdate reports true when a newer stamp is
    /// offered.
    /// </summary>
    public uint modified;
    /// <summary>
    /// Server status string; any value other than "success" makes IsNeedUpdate report true.
    /// </summary>
    public string status = string.Empty;
    /// <summary>
    /// Replaced on each server parse; IsChapterPurchased matches chapter tags against it.
    /// </summary>
    public List<string> purchasedTags = new List<string>();
    /// <summary>
    /// After Reset empties it, the next server parse assigns the server's dictionary to this field
    /// directly instead of copying entries.
    /// </summary>
    public Dictionary<string, PaywallItem> paywallItems = new Dictionary<string, PaywallItem>();
    /// <summary>
    /// Null whenever no sale applies; StartSales creates it, and StartSales or Reset clear it
    /// before dropping it.
    /// </summary>
    public ISaleController saleController;
    public bool forceUpdate;

    /// <summary>
    /// Builds both placement id lists once, before any static or instance use of the type.
    /// </summary>
    static PaywallInfo()
    {
        subscriptionPlacementIds = new []
        {
            SUB_MONTH,
            SUB_MONTH_TRIAL,
            SUB_MONTH_NO_SALE,
            SUB_YEAR,
            SUB_YEAR_NO_SALE,
            SUB_TMP,
        };

        unlockAllPlacementIds = new []
        {
            UNLOCK_ALL,
            UNLOCK_ALL_NO_SALE,
        };
    }

    private event Action<Dictionary<string, UpdatePaywallData>> allDataLoaded;
    /// <summary>
    /// A handler added after data is built is called at once with the current data and is also
    /// subscribed for later rebuilds.
    /// </summary>
    public event Action<Dictionary<string, UpdatePaywallData>> AllDataLoaded
    {
        add
        {
            allDataLoaded += value;
            if (data != null)
            {
                value(data);
            }
        }
        remove { allDataLoaded -= value; }
    }

    public bool IsValid { get { return true; } }
    /// <summary>
    /// chapter1 is left out because parsing marks it purchased whenever it is present, so it says
    /// nothing about a real purchase.
    /// </summary>
    public bool HasAnyPurchase
    {
        get
        {
            if (paywallItems == null || paywallItems.Count == 0)//no prices info from server = no data at all
            {
                return false;
            }

            return paywallItems.Any(c => c.Key != CHAPTER_ONE && c.Value.purchased);
        }
    }

    public bool HasAnySale
    {
        get
        {
            return saleController != null && saleController.CurrentSale != null;
        }
    }

    /// <summary>
    /// Reads the shared GameModel.PaywallInfo, not this instance. Example: parsed with modified 100
    /// and status "success", a call with 120 returns true and a call with 100 returns false.
    /// </summary>
    public bool IsNeedUpdate(uint purchaseModified)
    {
        return !GameModel.PaywallInfo.isParced
               || GameModel.PaywallInfo.modified < purchaseModified
               || GameModel.PaywallInfo.status != "success";
    }

    /// <summary>
    /// Parses server purchase info and mergs it with local data
    /// </summary>
    /// <param name="paywallInfoJson"></param>
    public void ParcePurchasesFromServer(PaywallInfoJson paywallInfoJson)
    {
        Net.LogPaywallInfo(paywallInfoJson); 

        status = paywallInfoJson.status;
        modified = paywallInfoJson.modified;

        // Tags are replaced, not merged, so tags absent from this response are dropped.
        purchasedTags = paywallInfoJson.tags.ToList();
        MergePaywallInfo(paywallInfoJson.list);
        // Runs after the merge so the flag is set on the final chapter1 entry.
        if (paywallItems.ContainsKey(CHAPTER_ONE))
        {
            paywallItems[CHAPTER_ONE].purchased = true;
        }
        
        //server doesn't give any info about subscription owns
        bool hasSubscriptions = paywallItems
            .Any(info => (subscriptionPlacementIds.Contains(info.Key) || unlockAllPlacementIds.Contains(info.Key)) && info.Value.purchased);

        // If any subscription or unlock-all placement is purchased, every item is flagged
        // purchased; otherwise the merged flags stay unchanged.
        foreach (var info in paywallItems)
        {
            if (hasSubscriptions)
            {
                info.Value.purchased = true;
            }
        }
        
        // Runs after the purchased flags are final, because StartSales drops sales once anything
        // other than chapter1 is purchased.
        StartSales(paywallInfoJson);
        
        isParced = true;
        
        // Spaces are removed from each store id; items sharing a store id pass that id more than
        // once.
        Holder.purchaseManager.Init(paywallItems.Select(c => c.Value.storeId.Replace(" ", string.Empty)).ToArray());
    }

    /// <summary>
    /// Merges items from server and local cfg
    /// </summary>
    /// <param name="list"></param>
    private void MergePaywallInfo(Dictionary<string, PaywallItem> list)
    {
        // With no local items the server dictionary is taken as is; otherwise matching keys merge
        // through PaywallItem.Merge, new keys are added, and local keys the server omits are kept.
        if (paywallItems.Count == 0)
        {
            paywallItems = list;
        }
        else
        {
            foreach (var info in list)
            {
                if (paywallItems.ContainsKey(info.Key))
                {
                    paywallItems[info.Key].Merge(info.Value);
                }
                else
                {
                    paywallItems.Add(info.Key, info.Value);
                }
            }
        }
    }

    private void StartSales(PaywallInfoJson paywallInfoJson)
    {
        // Sales stop when any non-chapter1 item is purchased or the server sends no scenarios.
        if (paywallItems.Any(c => c.Value.purchased && c.Key != CHAPTER_ONE) ||
             paywallInfoJson.scenarios == null || paywallInfoJson.scenarios.Count == 0)
        {
            if (saleController != null)
            {
                saleController.Clear();
                saleController = null;
            }
        }
        else
        {
            if (saleController == null)
            {
                // Created once with the server placement keys and reused; each parse refreshes its
                // scenarios and keys.
                saleController = new SaleController(paywallInfoJson.list.Keys.ToList());
            }

            saleController.UpdateSaleData(paywallInfoJson.scenarios, paywallInfoJson.list.Keys.ToList());
        }
    }

    /// <summary>
    /// Parses purchase info from googleplay
    /// </summary>
    /// <param name="skus"></param>
    public void PacrePurchasesFromGooglePlay(List<GoogleProductTemplate> skus)
    {
        // Returning here skips FormPaywallData, so data stays as it was and no handler is called.
        if (skus == null || skus.Count == 0)
        {
            return;
        }

        foreach (var googleSkuInfo in skus)
        {
            if (paywallItems.All(s => s.Value.storeId != googleSkuInfo.SKU))
            {
                continue;
            }

            // Several placements can share one store id, and each of them gets the store price.
            List<PaywallItem> items = paywallItems.Values.ToList().FindAll(s => s.storeId == googleSkuInfo.SKU);
            foreach (var c in items)
            {
                c.currencyCode = googleSkuInfo.PriceCurrencyCode;
                // Store prices come in micros: 4990000 becomes 4.99.
                c.priceFloat = googleSkuInfo.PriceAmountMicros / 1000000f;
                c.productType = googleSkuInfo.ProductType.ToString();
            } 
        }

        // Display data is rebuilt only here, so AllDataLoaded fires after store prices arrive, not
        // after the server parse.
        FormPaywallData();
    }

    private void FormPaywallData()
    {
        var newData = new Dictionary<string, UpdatePaywallData>();

        SalelInfo currentActionInfo = null;
        if(HasAnySale)
            currentActionInfo = saleController.CurrentSale;
        
        foreach (var pair in paywallItems)
        {
            var local = new UpdatePaywallData();

            // Only the placement named as the sale's old id gets sale data. The shown price comes
            // from the new placement, which must be a key in paywallItems or the indexer throws.
            if (currentActionInfo != null && currentActionInfo.oldPlaceId == pair.Key)
            {
                local.saleInfo = currentActionInfo;
                // With an override percent strictly between 0 and 100, the old price is worked
                // back from the new one: 3.00 at 40 percent gives 3.00 / 60 * 100 = 5.00 and label
                // "-40%". The store id and trial period stay those of the old placement.
                if (currentActionInfo.overrideSalePercent > 0 && currentActionInfo.overrideSalePercent < 100)
                {
                    local.price = new PriceData
                    {
                        priceFloat = paywallItems[currentActionInfo.newPlaceId].priceFloat,
                        currency = pair.Value.currencyCode,
                        storeId = pair.Value.storeId,
                        trialPeriod = pair.Value.trialPeriod
                    };
                    local.oldPrice = new PriceData
                    {
                        currency = pair.Value.currencyCode,
                        priceFloat = paywallItems[currentActionInfo.newPlaceId].priceFloat/(100f - currentActionInfo.overrideSalePercent) * 100f
                    };
                    local.sale = string.Format("-{0}%", currentActionInfo.overrideSalePercent);
                }
                else
                {
                    // Otherwise the old placement's own price is the old price, and the percent is
                    // derived from the two prices: 10.00 old and 7.00 new gives round((1 - 0.7) *
                    // 100) = 30, label "-30%". The store id and trial period come from the new
                    // placement.
                    local.price = new PriceData
                    {
                        priceFloat = paywallItems[currentActionInfo.newPlaceId].priceFloat,
                        currency = pair.Value.currencyCode,
                        storeId = paywallItems[currentActionInfo.newPlaceId].storeId,
                        trialPeriod = paywallItems[currentActionInfo.newPlaceId].trialPeriod
                    };
                    local.oldPrice = new PriceData
                    {
                        priceFloat = pair.Value.priceFloat,
                        currency = pair.Value.currencyCode
                    };
                    local.sale = string.Format("-{0}%", UnityEngine.Mathf.RoundToInt((1f - paywallItems[currentActionInfo.newPlaceId].priceFloat/paywallItems[currentActionInfo.oldPlaceId].priceFloat)*100f));
                }
            }
            else
            {
                local.price = new PriceData
                {
                    priceFloat = pair.Value.priceFloat,
                    currency = pair.Value.currencyCode,
                    storeId = pair.Value.storeId,
                    trialPeriod = pair.Value.trialPeriod
                };
            }

            newData.Add(pair.Key, local);
        }

        // The whole dictionary is swapped in before handlers run, so they never see a partly built
        // one.
        data = newData;

        if (allDataLoaded != null)
        {
            allDataLoaded(data);
        }
    }

    public PaywallItem GetPaywallItemInfo(string placementId)
    {
        // Returns null before the first server parse, even if items exist.
        if (!isParced)
        {
            return null;
        }

        return paywallItems.ContainsKey(placementId) ? paywallItems[placementId] : null;
    }

    /// <summary>
    /// Returns the first item with that store id in dictionary enumeration order.
    /// </summary>
    public PaywallItem GetPurchaseInfoByProductId(string sku)
    {
        var items = paywallItems.Values.ToList();
        for (int i = 0; i < items.Count; i ++)
        {
            if (items[i].storeId == sku)
            {
                return items[i];
            }
        }

        return null;
    }

    public bool IsChapterPurchased(List<string> chaptersTags)
    {
        // True when any purchased tag is among the chapter's tags, or when the chapter has no
        // tags. Example: purchased ["a"] and chapter ["b", "a"] gives true.
        return purchasedTags.Any(chaptersTags.Contains) || chaptersTags.Count == 0;
    }

    /// <summary>
    /// Returns to the unparsed state, so IsNeedUpdate reports true and the next server parse starts
    /// from an empty item set.
    /// </summary>
    public void Reset()
    {
        this.isParced = false;
        this.status = string.Empty;
        this.modified = 0;
        this.data = null;
        this.purchasedTags.Clear();
        this.paywallItems.Clear();

        if (saleController != null)
        {
            saleController.Clear();
            saleController = null;
        }
    }

    public bool SaleCheck()
    {
        if(HasAnySale)
            return saleController.SaleCheck();

        return false;
    }

    public bool IsSubscription(PaywallItem product)
    {
        // Matches the text PacrePurchasesFromGooglePlay stores from ProductType.ToString().
        return product != null && product.productType == "Subscription";
    }

    public bool IsPurchase(string placementId)
    {
        return paywallItems.ContainsKey(placementId) && paywallItems[placementId].purchased;
    }
}
