/*
 * Chooses which of three yellow purchase buttons (wide, right or left) to show, returns its
 * responser, and positions the related objects to match. A left or right layout is kept only when
 * a second button exists and both subscriptions can share one purchase label, judged from their
 * trial periods; otherwise it falls back to wide. Making that decision also fills the shared
 * purchase label.
 */
using UnityEngine;

public class PaywallYellowButtonView
{
    public enum YellowButtonType
    {
        Wide,
        Right,
        Left
    }

    /// <summary>
    /// Only stores references; nothing is shown or moved until GetButtonResponserForType runs.
    /// </summary>
    public PaywallYellowButtonView(ButtonResponser wide, ButtonResponser right, ButtonResponser left, GameObject gameObject, GameObject discountContainer, YellowButtonType currentType,
        GameObject commonPurchaseText, bool hasSecondButton)
    {
        this.wide = wide;
        this.right = right;
        this.left = left;
        this.gameObject = gameObject;
        this.dicountContainer = discountContainer;
        this.currentType = currentType;
        this.commonPurchaseText = commonPurchaseText;
        this.hasSecondButton = hasSecondButton;
    }

    private ButtonResponser wide;
    private ButtonResponser right;
    private ButtonResponser left;
    private GameObject gameObject;
    private GameObject dicountContainer;
    private GameObject commonPurchaseText;
    private YellowButtonType currentType;
    /// <summary>
    /// The type requested before any fallback to Wide; SetCorrectPosition uses it to move a wide
    /// button into the requested side's place.
    /// </summary>
    private YellowButtonType startType;
    private bool hasSecondButton;
    
    /// <summary>
    /// Both checks run in sequence, so AreButtonsTogether is called, and may change the shared
    /// label, even without a second button. Example: requested Right with trials of 3 and 7 days
    /// makes AreButtonsTogether return false, so Wide is shown and the object moves to anchored x
    /// 180.
    /// </summary>
    public ButtonResponser GetButtonResponserForType()
    {
        startType = currentType;

        if (!hasSecondButton)
        {
            currentType = YellowButtonType.Wide;
        }

        if (!AreButtonsTogether())
        {
            currentType = YellowButtonType.Wide;
        }

        ButtonResponser responserToReturn = null;
        switch (currentType)
        {
            case YellowButtonType.Wide:
                wide.gameObject.SetActive(true);
                right.gameObject.SetActive(false);
                left.gameObject.SetActive(false);
                responserToReturn = wide;
                SetCorrectPosition();
                break;
            case YellowButtonType.Right:
                wide.gameObject.SetActive(false);
                right.gameObject.SetActive(true);
                left.gameObject.SetActive(false);

                // Only the right layout moves the discount container; the left layout keeps its
                // current position.
                SetCorrectDiscountPosition();
                responserToReturn = right;
                break;
            case YellowButtonType.Left:
                wide.gameObject.SetActive(false);
                right.gameObject.SetActive(false);
                left.gameObject.SetActive(true);

                responserToReturn = left;
                break;
        }

        return responserToReturn;
    }

    /// <summary>
    /// Uses anchored coordinates when the container has a RectTransform, and local coordinates
    /// otherwise.
    /// </summary>
    private void SetCorrectDiscountPosition()
    {
        var discountRectTransform = dicountContainer.GetComponent<RectTransform>();
        if (discountRectTransform != null)
        {
            discountRectTransform.anchoredPosition = new Vector2(-40, -20);
        }
        else
        {
            dicountContainer.transform.localPosition = new Vector3(115, 40, -1);
        }
    }

    /// <summary>
    /// Decides from trial periods, using the sale placement's trial in place of the plan the
    /// current sale replaces. Returns true when both trials are equal and non-zero, or both are
    /// zero. Returns false when the data is invalid, the two differ, or only one has a trial.
    /// Example: month 3 and year 3 give true and, with a second button, the "7" in the localized
    /// trial text becomes 3.
    /// </summary>
    private bool AreButtonsTogether()
    {
        if (!GameModel.PaywallInfo.IsValid)
        {
            return false;
        }

        int trialMonth = 0;
        int trialYear = 0;
        if (GameModel.PaywallInfo.HasAnySale)
        {
            var currentSale = GameModel.PaywallInfo.saleController.CurrentSale;
            
            trialMonth = (currentSale.oldPlaceId == "subscription1month")
                ? GameModel.PaywallInfo.GetPaywallItemInfo(currentSale.newPlaceId).trialPeriod
                : GameModel.PaywallInfo.GetPaywallItemInfo("subscription1month").trialPeriod;
            
            trialYear = (currentSale.oldPlaceId == "subscription1year")
                ? GameModel.PaywallInfo.GetPaywallItemInfo(currentSale.newPlaceId).trialPeriod
                : GameModel.PaywallInfo.GetPaywallItemInfo("subscription1year").trialPeriod;
        }
        else
        {
            trialMonth = GameModel.PaywallInfo.GetPaywallItemInfo("subscription1month").trialPeriod;
            trialYear = GameModel.PaywallInfo.GetPaywallItemInfo("subscription1year").trialPeriod;
        }

        if (trialMonth != 0 && trialYear != 0)
        {
            if (trialMonth == trialYear)
            {
                // The trial label is filled only when a second button exists, while the no-trial
                // label below is set either way.
                if (commonPurchaseText != null && hasSecondButton)
                {
                    PaywallButtonBase.SetTextAndReplace(commonPurchaseText, "7-Day Trial", "7", trialMonth.ToString());
                    commonPurchaseText.SetActive(true);
                }

                return true;
            }

            return false;
        }

        if (trialMonth == 0 && trialYear == 0)
        {
            if (commonPurchaseText != null)
            {
                commonPurchaseText.SetActive(true);
                PaywallButtonBase.SetTextAndReplace(commonPurchaseText, "Buy Subscription", string.Empty, string.Empty);
            }

            return true;
        }

        if (trialMonth != 0 && trialYear == 0)
        {
            return false;
        }

        if (trialMonth == 0 && trialYear != 0)
        {
            return false;
        }
        
        return false;
    }

    /// <summary>
    /// Moves the whole button only when Right or Left was requested but Wide is shown; a requested
    /// Wide stays where it is.
    /// </summary>
    private void SetCorrectPosition()
    {
        switch (startType)
        {
            case YellowButtonType.Right:
                if(!CheckIfRectTransformAndSetPosition(new Vector2(180f, 0f)))
                {
                    gameObject.transform.localPosition = new Vector3(165, -75, 0);
                }

                break;
            case YellowButtonType.Left:
                if (!CheckIfRectTransformAndSetPosition(new Vector2(-180f, 0f)))
                {
                    gameObject.transform.localPosition = new Vector3(-165, -75, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Returns false for an object without a RectTransform so that the caller falls back to a local
    /// position.
    /// </summary>
    private bool CheckIfRectTransformAndSetPosition(Vector2 position)
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        if (rect == null)
        {
            return false;
        }

        rect.anchoredPosition = position;
        return true;
    }
}
