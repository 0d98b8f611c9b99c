/*
 * Map-scene variant of the paywall button that keeps its texts in TextMesh components on the
 * description, price, sale price and discount objects.
 */
using Velnezo.Paywall.Html;
using UnityEngine;

public class PaywallMapButton : PaywallButtonBase
{
    private TextMesh descriptionTextCached;
    private TextMesh salePriceTextCached;
    private TextMesh priceTextCached;
    private TextMesh dicountTextCached;
    
    /// <summary>
    /// Caches the TextMesh components before base.InitSelf, which writes through the properties
    /// below and would otherwise hit null references.
    /// </summary>
    protected override void InitSelf()
    {
        descriptionTextCached = description.GetComponent<TextMesh>();
        salePriceTextCached = salePrice.GetComponent<TextMesh>();
        priceTextCached = price.GetComponent<TextMesh>();
        dicountTextCached = dicountText.GetComponent<TextMesh>();
        
        base.InitSelf();
    }

    /// <summary>
    /// The description and discount setters also switch to the bold paywall font and its material
    /// on the MeshRenderer. The price setter uses the italic font, and the sale price setter keeps
    /// whatever font is already set.
    /// </summary>
    public override string DescriptionText
    {
        get { return descriptionTextCached.text; }
        set {
            descriptionTextCached.GetComponent<MeshRenderer>().material = Braredex.Localization.LocalizedText.paywallFontBold.material;
            descriptionTextCached.font = Braredex.Localization.LocalizedText.paywallFontBold;
            descriptionTextCached.text = value;
        }
    }

    public override string SalePriceText
    {
        get { return salePriceTextCached.text; }
        set { salePriceTextCached.text = value; }
    }

    public override string PriceText
    {
        get { return priceTextCached.text; }
        set {
            priceTextCached.GetComponent<MeshRenderer>().material = Braredex.Localization.LocalizedText.paywallFontItalic.material;
            priceTextCached.font = Braredex.Localization.LocalizedText.paywallFontItalic;
            priceTextCached.text = value;
        }
    }

    public override string DicountText
    {
        get { return dicountTextCached.text; }
        set {
            dicountTextCached.GetComponent<MeshRenderer>().material = Braredex.Localization.LocalizedText.paywallFontBold.material;
            dicountTextCached.font = Braredex.Localization.LocalizedText.paywallFontBold;
            dicountTextCached.text = value;
        }
    }
}
