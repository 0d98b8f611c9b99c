/*
 * Paywall button variant that keeps its texts in UI Text components and sets them without changing
 * fonts.
 */
using Velnezo.Paywall.Html;
using UnityEngine;
using UnityEngine.UI;

public class PaywallSaleButton : PaywallButtonBase
{
    private Text descriptionTextCached;
    private Text salePriceTextCached;
    private Text priceTextCached;
    private Text dicountTextCached;
    
    /// <summary>
    /// Caches the Text components first, because base.InitSelf writes the template texts through
    /// these properties.
    /// </summary>
    protected override void InitSelf()
    {
        descriptionTextCached = description.GetComponent<Text>();
        salePriceTextCached = salePrice.GetComponent<Text>();
        priceTextCached = price.GetComponent<Text>();
        dicountTextCached = dicountText.GetComponent<Text>();
        
        base.InitSelf();
    }

    public override string DescriptionText
    {
        get { return descriptionTextCached.text; }
        set { descriptionTextCached.text = value; }
    }

    public override string SalePriceText
    {
        get { return salePriceTextCached.text; }
        set { salePriceTextCached.text = value; }
    }

    public override string PriceText
    {
        get { return priceTextCached.text; }
        set { priceTextCached.text = value; }
    }

    public override string DicountText
    {
        get { return dicountTextCached.text; }
        set { dicountTextCached.text = value; }
    }
}
