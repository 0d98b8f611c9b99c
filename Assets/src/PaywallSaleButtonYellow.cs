/*
 * Sale button variant that selects one of three yellow button layouts before the normal setup.
 */
using UnityEngine;

public class PaywallSaleButtonYellow : PaywallSaleButton
{
    [SerializeField]
    private ButtonResponser wide;
    [SerializeField]
    private ButtonResponser right;
    [SerializeField]
    private ButtonResponser left;
    [SerializeField]
    private GameObject commonPurchaseText;

    public bool hasSecondButton = false;
    public PaywallYellowButtonView.YellowButtonType currentType = PaywallYellowButtonView.YellowButtonType.Wide;


    /// <summary>
    /// The responser has to be chosen before base.InitSelf and Init, because Init wires the click
    /// to whatever buttonResponser holds.
    /// </summary>
    protected override void InitSelf()
    {
        var view = new PaywallYellowButtonView(wide, right, left, gameObject, dicountContainer, currentType, commonPurchaseText, hasSecondButton);
        buttonResponser = view.GetButtonResponserForType();

        base.InitSelf();
    }
}
