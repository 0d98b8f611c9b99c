/*
 * Shows a sale popup with a start or finish message taken from the sale's modal settings and a
 * countdown fed by SaleController. Show first picks the gray or yellow purchase button from an A/B
 * test and runs Init once. It then switches to the finish text when asked and binds the button to
 * the current sale. If the start message holds price placeholders, a spinner replaces the text
 * until the paywall data has loaded. The placeholders are then filled from the entry for the
 * button's placement.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using Braredex.SWF;

using UnityLibrary.View;

using Velnezo.Paywall.Html;

/// <summary>
/// Payload for SalesAlert. isFinish selects the finish message instead of the start message.
/// </summary>
public class SaleAlertData : ModalData
{
    public SalelInfo saleInfo;
    public bool isFinish;

    public SaleAlertData(SalelInfo saleInfo, bool isFinish = false)
    {
        this.saleInfo = saleInfo;
        this.isFinish = isFinish;
    }
}

public class SalesAlert : Modal<SaleAlertData>
{
    #region ViewDefault

    [SerializeField]
    private AnimatedRoundButton closeButton;
    [SerializeField]
    private Text timer;

    [SerializeField]
    private Text startText;
    [SerializeField]
    private Text finishText;

    [SerializeField]
    private LoadingRotate loadingRotateText;
    [SerializeField]
    private PaywallSaleButton paywallSaleButtonGray;
    [SerializeField]
    private PaywallSaleButton paywallSaleButtonYellow;

    /// <summary>
    /// Chosen in Show. OnEnable and OnDisable subscribe to its click, so it must be assigned before
    /// the object is enabled.
    /// </summary>
    private PaywallSaleButton currentButton;

    [SerializeField]
    private AnimationPlayer weldanoAnimation;

    /// <summary>
    /// Set by Init so that Init runs only on the first Show. Texts set from that first
    /// SaleAlertData stay in place for later shows.
    /// </summary>
    private bool isInited = false;
    private int indexOfSale = 0;

    /// <summary>
    /// Placeholders filled in after paywall data loads, in the order sale, price, old price.
    /// </summary>
    private readonly string[] saleKeys = new string[]
        {
            "%sale", "%price", "%oldPrice"
        };

    public void Awake()
    {
        weldanoAnimation.SortingOrder = 1;
        weldanoAnimation.SortingLayerName = "ChangeLevel";
        closeButton.SetOnClick(CloseButtonClick);
    }

    private void OnEnable()
    {
        SaleController.timerTick += TimerTime;
        currentButton.onButtonClick += Close;
    }

    private void OnDisable()
    {
        // Also removes the AllDataLoaded handler in case the popup is disabled before the data
        // arrives.
        GameModel.PaywallInfo.AllDataLoaded -= PaywallInfo_AllDataLoaded;
        SaleController.timerTick -= TimerTime;
        currentButton.onButtonClick -= Close;
    }

    public void Init(SaleAlertData alertData)
    {
        SetModalData(alertData.saleInfo.modalSettings);
        isInited = true;

        if (Braredex.Localization.Localization.CurrentLanguage == Braredex.Localization.Localization.Language.Ja)
        {
            startText.resizeTextForBestFit = false;
            finishText.resizeTextForBestFit = false;
        }

        // If the start text is inactive, no placeholder handling is set up.
        if (!startText.gameObject.activeSelf)
        {
            return;
        }

        // The text is hidden behind the spinner so raw placeholders are not shown while prices
        // load.
        if (MessageHasSalesKey())
        {
            startText.gameObject.SetActive(false);
            loadingRotateText.gameObject.SetActive(true);
            GameModel.PaywallInfo.AllDataLoaded += PaywallInfo_AllDataLoaded;
        }
        else
        {
            startText.gameObject.SetActive(true);
            loadingRotateText.gameObject.SetActive(false);
        }
    }

    public override void Show(SaleAlertData target)
    {
        // The other button variant is deactivated. currentButton is the one later bound to the
        // current sale.
        if (GameModel.ABTestManager.GetABTest<ABTests.ABTest_PaywallButtonsType>().GetPaywallButtonsType() == ABTests.PaywallButtonsType.Gray)
        {
            currentButton = paywallSaleButtonGray;
            paywallSaleButtonYellow.gameObject.SetActive(false);
        }
        else
        {
            currentButton = paywallSaleButtonYellow;
            paywallSaleButtonGray.gameObject.SetActive(false);
        }

        if (!isInited)
        {
            Init(target);
        }

        if (target.isFinish)
        {
            ConfigureFinishModal();
        }

        base.Show(target);
        SalelInfo info = GameModel.PaywallInfo.saleController.CurrentSale;
        // Button settings come from the sale controller's CurrentSale rather than from
        // target.saleInfo.
        currentButton.Init(new PaywallButtonSettings(info.SaleType, info.newPlaceId));
    }

    private void TimerTime(string time)
    {
        timer.text = time;
    }

    private void PaywallInfo_AllDataLoaded(Dictionary<string, UpdatePaywallData> data)
    {
        // One-shot handler: it unsubscribes first, then shows the text again even if no
        // replacement follows.
        GameModel.PaywallInfo.AllDataLoaded -= PaywallInfo_AllDataLoaded;
        loadingRotateText.gameObject.SetActive(false);
        startText.gameObject.SetActive(true);

        if (!startText.gameObject.activeSelf)
        {
            return;
        }

        // Without a placement id or a matching entry in the loaded data, the placeholders stay in
        // the text.
        if (string.IsNullOrEmpty(currentButton.PlacementId) || !data.ContainsKey(currentButton.PlacementId))
        {
            return;
        }

        var validData = data[currentButton.PlacementId];
        if (validData.IsItemWithSale)
        {
            ReplaceSaleKeysByValues(validData);
        }
    }

    private void ReplaceSaleKeysByValues(UpdatePaywallData validData)
    {
        string message = startText.text;
        message = ReplaceKeyOnMessage(message, saleKeys[0], validData.sale);
        // %price shows a twelfth of priceFloat with at most two decimals. For example, currency
        // "USD" with priceFloat 30 gives "USD 2.5", and 59.99 gives "USD 5".
        message = ReplaceKeyOnMessage(message, saleKeys[1], string.Format("{0} {1:0.##}", validData.price.currency, validData.price.priceFloat / 12.0f));
        message = ReplaceKeyOnMessage(message, saleKeys[2], string.Format("{0} {1}", validData.oldPrice.currency, validData.oldPrice.price));
        startText.text = message;
    }

    private string ReplaceKeyOnMessage(string message, string key, string replacer)
    {
        // Replace already swaps every occurrence, and the loop repeats until none remains. The
        // keys are case-sensitive and none contains another, so the replacement order does not
        // change the result.
        while (message.Contains(key))
        {
            message = message.Replace(key, replacer);
        }

        return message;
    }

    private bool MessageHasSalesKey()
    {
        // Returns true as soon as any of the three placeholders appears in the current start text.
        string message = startText.text;
        foreach (string key in saleKeys)
        {
            if (message.Contains(key))
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    private void ConfigureFinishModal()
    {
        startText.gameObject.SetActive(false);
        finishText.gameObject.SetActive(true);
    }

    public void SetModalData(SaleModalSettings modalData)
    {
        // Texts are set raw here. Placeholders in the start text are resolved later by
        // ReplaceSaleKeysByValues.
        timer.gameObject.SetActive(!modalData.needHideTime);
        startText.text = modalData.regularSaleModalMessage;
        finishText.text = modalData.finishSaleModalMessage;
    }
    private void Close()
    {
        // Both the close button and a purchase-button click pop this popup through ModalManager.
        ModalManager.Instance.HideModal();
    }

    private void CloseButtonClick(GameObject responder, EventArgs args)
    {
        Close();
    }
}
