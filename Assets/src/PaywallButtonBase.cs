/*
 * Drives a subscription purchase button on the paywall. Init fills template texts through the
 * subclass's text properties, shows a loading state, and subscribes to the paywall data and
 * purchase events. When all paywall data arrives, FillButton chooses the Sale, Ordinal or
 * Purchased state, fills in prices and the trial label, and then unsubscribes itself. A click
 * either buys the product directly in the PaywallABC scene, or stores the placement id in
 * PreloadStorage and loads the paywall scene, where Init on a button with the same id picks it up.
 * Subclasses supply the text storage and may replace buttonResponser before the click is wired.
 */
using System;
using System.Collections.Generic;
using Weldano.View.Paywall.Windows;
using Braredex.Localization;
using Velnezo.Paywall.Html;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class PaywallButtonBase : MonoBehaviour
{
    /// <summary>
    /// Holds the button type and placement id. Init may replace the whole object, SetPlacementId
    /// overwrites the id according to the type, and SetSaleButtonSettings swaps in the sale's
    /// placement.
    /// </summary>
    public PaywallButtonSettings settings;
    public ButtonResponser buttonResponser;
    public GameObject description;
    public GameObject salePrice;
    public GameObject price;
    public GameObject dicountText;
    public GameObject redLineOnSale;
    public GameObject dicountContainer;
    public GameObject loading;
    public GameObject trialLabel;
    public bool autoInit = false;

    protected State currentState;
    /// <summary>
    /// Entry for this button's placement, taken from the last FillButton call and read by
    /// SetSaleButtonSettings.
    /// </summary>
    private UpdatePaywallData itemData;

    /// <summary>
    /// Raised after each click that passes Purchase's guards, once the purchase or the scene load
    /// has been started.
    /// </summary>
    public event Action onButtonClick;

    public string PlacementId { get { return settings.placementId; } }

    public abstract string DescriptionText { get; set; }
    public abstract string SalePriceText { get; set; }
    public abstract string PriceText { get; set; }
    public abstract string DicountText { get; set; }

    protected State CurrentState
    {
        get
        {
            return currentState;
        }
        // Each state toggles only the objects listed for it and leaves the rest as they were.
        // Ordinal shows just the price, so the sale objects and trial label that Loading hid stay
        // hidden. Purchased also rewrites both texts and disables clicks.
        set
        {
            switch (value)
            {
                case State.Loading:
                    redLineOnSale.SetActive(false);
                    salePrice.gameObject.SetActive(false);
                    price.gameObject.SetActive(false);
                    dicountContainer.SetActive(false);
                    loading.SetActive(true);
                    trialLabel.SetActive(false);
                    break;
                case State.Ordinal:
                    price.gameObject.SetActive(true);
                    loading.SetActive(false);
                    break;
                case State.Sale:
                    redLineOnSale.SetActive(true);
                    salePrice.gameObject.SetActive(true);
                    price.gameObject.SetActive(true);
                    dicountContainer.SetActive(true);
                    loading.SetActive(false);
                    break;
                case State.Purchased:
                    redLineOnSale.SetActive(false);
                    salePrice.gameObject.SetActive(false);
                    price.gameObject.SetActive(true);
                    dicountContainer.SetActive(false);
                    loading.SetActive(false);
                    trialLabel.SetActive(false);

                    DescriptionText = Localization.GetString("Lifetime access");
                    PriceText = Localization.GetString("You Already Have an Access");

                    buttonResponser.SetNotInteractable();
                    break;
                default:
                    break;
            }

            currentState = value;
        }
    }


    /// <summary>
    /// With autoInit set, the button initializes itself from the inspector settings; otherwise an
    /// owner has to call Init.
    /// </summary>
    private void Start()
    {
        if (autoInit)
        {
            Init(null);
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing for a C# event, so this also holds when
    /// Init never ran.
    /// </summary>
    private void OnDestroy()
    {
        GameModel.PaywallInfo.AllDataLoaded -= FillButton;
        Holder.purchaseManager.purchaseComplete -= OnPurchase;
    }

    /// <summary>
    /// Writes template strings through the abstract text properties; %@ is the placeholder that
    /// FillButton later replaces with a formatted price. A yearly button gets a per-month template
    /// in PriceText and the yearly one in SalePriceText. Any other type throws.
    /// </summary>
    protected virtual void InitSelf()
    {
        switch (settings.type)
        {
            case PaywallButtonType.SubMonth:
                DescriptionText = Localization.GetString("Monthly");
                PriceText = Localization.GetString("%@/mo");
                SalePriceText = Localization.GetString("%@/mo");
                break;
            case PaywallButtonType.SubYear:
                DescriptionText = Localization.GetString("Yearly");
                PriceText = Localization.GetString("%@/mo");
                SalePriceText = Localization.GetString("%@/year");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Order matters here. Texts are templated before Loading hides the price objects. The
    /// placement id is fixed by type before the handlers and the PreloadStorage check read it.
    /// buttonResponser must already be the final one, since yellow subclasses choose it inside
    /// InitSelf, before SetOnClick is called.
    /// </summary>
    public void Init(PaywallButtonSettings settings = null)
    {
        if (settings != null)
        {
            this.settings = settings;
        }

        InitSelf();


        CurrentState = State.Loading;
        SetPlacementId();

        GameModel.PaywallInfo.AllDataLoaded += FillButton;
        Holder.purchaseManager.purchaseComplete += OnPurchase;

        buttonResponser.SetOnClick(Purchase, null);

        // A placement that Purchase stored in another scene is cleared before Purchase is called,
        // so the hand-off is consumed only once.
        if (PreloadStorage.Instance.placementId == this.settings.placementId)
        {
            PreloadStorage.Instance.placementId = null;
            Purchase(null, null);
        }
    }

    /// <summary>
    /// Overwrites any inspector placement id for the two known types; any other type keeps its
    /// configured id.
    /// </summary>
    private void SetPlacementId()
    {
        switch (settings.type)
        {
            case PaywallButtonType.SubMonth:
                settings.placementId = "subscription1month";
                break;
            case PaywallButtonType.SubYear:
                settings.placementId = "subscription1year";
                break;
        }
    }

    /// <summary>
    /// A purchase of any product switches this button to Purchased, not only a purchase of its own
    /// placement.
    /// </summary>
    private void OnPurchase()
    {
        if (GameModel.PaywallInfo.HasAnyPurchase)
        {
            CurrentState = State.Purchased;
        }
    }

    /// <summary>
    /// Unsubscribes first so that it runs at most once per Init. If the data has no entry for this
    /// placement, the button stays in Loading, which also keeps Purchase blocked.
    /// </summary>
    protected void FillButton(Dictionary<string, UpdatePaywallData> data)
    {
        GameModel.PaywallInfo.AllDataLoaded -= FillButton;
        if (!data.ContainsKey(settings.placementId))
        {
            return;
        }

        if (GameModel.PaywallInfo.HasAnyPurchase)
        {
            CurrentState = State.Purchased;
        }
        else
        {
            itemData = data[settings.placementId];
            
            // The state is set before SetSaleButtonSettings so that its invisibility flags can
            // hide objects that the Sale state has just shown.
            if (itemData.IsItemWithSale)
            {
                CurrentState = State.Sale;
                SetSaleButtonSettings();
            }
            else
            {
                CurrentState = State.Ordinal;
            }

            // SetTrial runs after SetSaleButtonSettings, so it reads the sale placement's trial
            // when a sale has replaced the id.
            SetTrial();
            // The yearly price is shown per month with at most two decimals. For example,
            // priceFloat 30 with currency USD gives 30 / 12 = 2.5, so a "%@/mo" template becomes
            // "USD 2.5/mo". The monthly price uses the store's price string unchanged.
            if (settings.type == PaywallButtonType.SubYear) {
                var value = itemData.price.priceFloat / 12f;
                PriceText = PriceText.Replace("%@", string.Format("{0} {1:0.##}", itemData.price.currency, value));
            } else {
                PriceText = PriceText.Replace("%@", string.Format("{0} {1}", itemData.price.currency, itemData.price.price));
            }
        }


    }

    /// <summary>
    /// Switches this button to the sale's placement, so later purchases and SetTrial use the sale
    /// product. The old price goes into SalePriceText, and the discount text is the sale value as a
    /// string.
    /// </summary>
    private void SetSaleButtonSettings()
    {
        settings.placementId = itemData.saleInfo.newPlaceId;
        DicountText = string.Format("{0}", itemData.sale);
        SalePriceText = SalePriceText.Replace("%@", string.Format("{0} {1}", itemData.oldPrice.currency, itemData.oldPrice.price));

        if (itemData.saleInfo.saleButton.isDiscountInvisible)
        {
            dicountContainer.gameObject.SetActive(false);
        }

        if (itemData.saleInfo.saleButton.isNewPriceInvisible)
        {
            price.SetActive(false);
        }

        if (itemData.saleInfo.saleButton.isOldPriceInvisible)
        {
            salePrice.SetActive(false);
        }
    }

    /// <summary>
    /// The label uses this placement's trial days by replacing "7" in the localized "7-Day Trial"
    /// text; for example, 14 days gives "14-Day Trial" when the localized text keeps that digit.
    /// Visibility depends on the base monthly and yearly placements: equal trial periods hide the
    /// label, while differing ones show it, with "Buy Subscription" on the button that has no
    /// trial.
    /// </summary>
    private void SetTrial() {
        string placementId = settings.placementId;
        int trialDays = GameModel.PaywallInfo.GetPaywallItemInfo(placementId).trialPeriod;
        int PERIOD_VALUE_NONE = 0;
        bool hasTrialPeriod = (trialDays != PERIOD_VALUE_NONE);

        if (hasTrialPeriod) {
            SetTextAndReplace(trialLabel, "7-Day Trial", "7", trialDays.ToString());
        }

        if (GameModel.PaywallInfo.GetPaywallItemInfo("subscription1month").trialPeriod == GameModel.PaywallInfo.GetPaywallItemInfo("subscription1year").trialPeriod)
        {
            trialLabel.SetActive(false);
        }
        else
        {
            trialLabel.SetActive(true);

            if (!hasTrialPeriod) {
                SetTextAndReplace(trialLabel, "Buy Subscription");
            }
        }
    }

    /// <summary>
    /// Ignored while loading or without a placement. Outside the PaywallABC scene nothing is bought
    /// here: the id is parked in PreloadStorage and the paywall scene is loaded. Inside that scene,
    /// missing item info throws.
    /// </summary>
    protected void Purchase(GameObject arg1, EventArgs arg2)
    {
        if (settings.placementId == null || CurrentState == State.Loading)
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == "PaywallABC")
        {
            var paywallInfo = GameModel.PaywallInfo.GetPaywallItemInfo(settings.placementId);
            if (paywallInfo != null)
            {
                Holder.purchaseManager.PurchaseProduct(paywallInfo.storeId, true);
            }
            else
            {
                throw new NullReferenceException("Purchase with placementId: " + settings.placementId + " is null!");
            }
        }
        else
        {
            PreloadStorage.Instance.placementId = settings.placementId;
            SceneLoader.Instance.LoadPaywall(PaywallSourceType.Map);
        }

        if (onButtonClick != null)
        {
            onButtonClick();
        }
    }

    /// <summary>
    /// Applies the bold paywall font and the localized text to the first UI Text in go or its
    /// children, or else to the first TextMesh; with neither, nothing changes. The replacement runs
    /// only when both replacement strings are non-empty, so a call with just a text id yields the
    /// plain localized string.
    /// </summary>
    public static void SetTextAndReplace(GameObject go, string localizedTextId, string stringToReplace = "", string stringToReplaceWith = "")
    {
        Text text = go.GetComponentInChildren<Text>(); 
        TextMesh tmText = go.GetComponentInChildren<TextMesh>();
        
        if (text != null)
        {
            text.material = LocalizedText.paywallFontBold.material;
            text.font = LocalizedText.paywallFontBold;
            text.text = Localization.GetString(localizedTextId);

            if (string.IsNullOrEmpty(stringToReplace) || string.IsNullOrEmpty(stringToReplaceWith))
            {
                return;
            }

            text.text = text.text.Replace(stringToReplace, stringToReplaceWith);
        }
        else if (tmText != null)
        {
            tmText.GetComponent<MeshRenderer>().material = LocalizedText.paywallFontBold.material;
            tmText.font = LocalizedText.paywallFontBold;
            tmText.text = Localization.GetString(localizedTextId);

            if (string.IsNullOrEmpty(stringToReplace) || string.IsNullOrEmpty(stringToReplaceWith))
            {
                return;
            }

            tmText.text = tmText.text.Replace(stringToReplace, stringToReplaceWith);
        }
    }
}
