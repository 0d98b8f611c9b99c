/*
 * Shows a call prompt built from AlertData and picks a phone or tablet layout each time it is
 * shown. Awake wires the two buttons. Each click runs the matching AlertData callback and then
 * asks ModalManager to pop the top modal. On tablets, the phone number is pulled from the server
 * message link and the OK button is hidden, which leaves only the close path.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Braredex.Localization;

using Weldano;

using UnityLibrary.View;

public class CallAlert : Modal<AlertData>
{
    [SerializeField]
    private Text callAlertText;
    [SerializeField]
    private Text callAlertTextTablet;
    [SerializeField]
    private Text phoneNumberText;
    [SerializeField]
    private GameObject phoneInformationObj;
    [SerializeField]
    private GameObject tabletInformationObj;
    [SerializeField]
    protected AnimatedRoundButton okButton;
    [SerializeField]
    protected AnimatedRoundButton closeButton;
    [SerializeField]
    protected LocalizedText okButtonTextContainer;

    protected void Awake()
    {
        closeButton.SetOnClick(CloseButtonClick);
        okButton.SetOnClick(OkButtonClick);
    }

    protected void CloseButtonClick(GameObject responder, EventArgs args)
    {
        // Both Target and its OnCancel are null-checked, so a missing target or callback goes
        // straight to HideModal.
        if (Target != null && Target.OnCancel != null)
        {
            Target.OnCancel();
        }
        ModalManager.Instance.HideModal();
    }

    protected void OkButtonClick(GameObject responder, EventArgs args)
    {
        if (Target != null && Target.OnConfirm != null)
        {
            Target.OnConfirm();
        }
        ModalManager.Instance.HideModal();
    }

	private void SetLocalizedStrings(string okButtonText, string captionText, string taskText)
	{
		this.okButtonTextContainer.SetIdDirectly(okButtonText);
	}

    public override void Show(AlertData target)
    {
        base.Show(target);

        SetLocalizedStrings(target.OkButtonLocalizationText, target.CaptionLocalizationText, target.TaskLocalizationText);

        if (NaturalOrientation.IsPhone())
        {
            phoneInformationObj.SetActive(true);
            tabletInformationObj.SetActive(false);
        }
        else
        {
            phoneInformationObj.SetActive(false);
            tabletInformationObj.SetActive(true);
            if (target.ServerMessage != null)
            {
                // ParceAppServerLink is asked for the "number" part of the link. Without a
                // ServerMessage, the label keeps whatever text it already had.
                phoneNumberText.text = LinksUtils.ParceAppServerLink(target.ServerMessage.link, "number");
            }
            okButton.gameObject.SetActive(false);
        }

        // AlertData built from a ServerMessage leaves OkButtonLocalizationText as string.Empty.
        // Call alerts opened by ModalManager therefore get the literal label "Call" instead of a
        // localization id.
        if (string.IsNullOrEmpty(target.OkButtonLocalizationText))
        {
            this.okButtonTextContainer.SetTextDirectly("Call");
        }
    }
}
