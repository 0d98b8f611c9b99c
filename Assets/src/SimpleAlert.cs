/*
 * Defines AlertData, the payload shared by the simple, call and exit alerts, and SimpleAlert, a
 * two-button dialog showing either localized texts or a server message. For a server message, Show
 * replaces OnConfirm with a handler that opens the message link. That handler hides the dialog
 * only when there is no link or the link is not processed. The caption, subtitle and optional
 * remote image come from the message. Otherwise the three localization ids are applied.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Braredex.Localization;

using UnityLibrary.View;

public class AlertData : ModalData
{
    /// <summary>
    /// Defaults are no-op delegates so callers can leave them out. The two-callback constructor can
    /// still set them to null, which is why the alerts null-check before invoking them.
    /// </summary>
    public System.Action OnConfirm = () => { };
    public System.Action OnCancel = () => { };
    public string OkButtonLocalizationText = string.Empty;
    public string CaptionLocalizationText = string.Empty;
    public string TaskLocalizationText = string.Empty;
    public ServerMessage ServerMessage;

    private System.Action closeApp;
    private System.Action hideModal;

    public AlertData(System.Action onConfirm, System.Action onCancel)
    {
        OnConfirm = onConfirm;
        OnCancel = onCancel;
    }

    public AlertData(ServerMessage message)
    {
        this.ServerMessage = message;
    }

    public AlertData(string okButtonLocalizationText, string captionLocalizationText, string taskLocalizationText, System.Action onConfirm = null)
    {
        OkButtonLocalizationText = okButtonLocalizationText;
        CaptionLocalizationText = captionLocalizationText;
        TaskLocalizationText = taskLocalizationText;

        // A null onConfirm keeps the no-op default, so Show still takes the localized-strings
        // branch.
        if (onConfirm != null)
        {
            OnConfirm = onConfirm;
        }
    }
}

public class SimpleAlert : Modal<AlertData>
{
    [SerializeField]
    private Image mainButtonsImage;

    [SerializeField]
    private LocalizedText captionLocalizedText;
    [SerializeField]
    private LocalizedText taskLocalizedText;

    [SerializeField]
    private AnimatedRoundButton okButton;
    [SerializeField]
    private AnimatedRoundButton closeButton;
    [SerializeField]
    private LocalizedText okButtonTextContainer;

    protected void Awake()
    {
        closeButton.SetOnClick(CloseButtonClick);
        okButton.SetOnClick(OkButtonClick);
    }

    private void CloseButtonClick(GameObject responder, EventArgs args)
    {
        if (Target.OnCancel != null)
        {
            Target.OnCancel();
        }

        ModalManager.Instance.HideModal();
    }

    private void OkButtonClick(GameObject responder, EventArgs args)
    {
        if (Target.OnConfirm != null)
        {
            Target.OnConfirm();
        }

		// Server-message alerts are not hidden here, because their replaced OnConfirm decides
		// whether to close.
		if (Target != null && Target.ServerMessage == null)
		{
		    ModalManager.Instance.HideModal();
		}
    }

    public override void Show(AlertData target)
    {
        base.Show(target);

        if (target.ServerMessage != null)
        {		
		    // If ProcessLink returns true, the dialog stays open. An empty link or a false result
		    // hides it.
		    Target.OnConfirm = delegate { 
				if (string.IsNullOrEmpty(target.ServerMessage.link) || 
				    !Braredex.AppServer.AppServer.ProcessLink(target.ServerMessage.link, true))
				{
					ModalManager.Instance.HideModal();
				}
			};

            SetImageByUrl(target.ServerMessage.image);

            captionLocalizedText.SetTextDirectly(target.ServerMessage.text);
            taskLocalizedText.SetTextDirectly(target.ServerMessage.subText);
        }
        else if (target.OnConfirm != null)
        {
            SetLocalizedStrings(target.OkButtonLocalizationText, target.CaptionLocalizationText, target.TaskLocalizationText); 
        }
    }

    private void SetLocalizedStrings(string okButtonText, string captionText, string taskText)
    {
        // Each container is optional, and missing ones are skipped.
        if (okButtonTextContainer != null) { okButtonTextContainer.SetIdDirectly(okButtonText); }

        if (captionLocalizedText != null) { captionLocalizedText.SetIdDirectly(captionText); }

        if (taskLocalizedText != null) { taskLocalizedText.SetIdDirectly(taskText); }
    }

    private void SetImageByUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        // The image stays hidden until a texture arrives. A null texture leaves it hidden.
        this.mainButtonsImage.enabled = false;
        Holder.Network.LoadImage(url, delegate (Texture2D texture) {
            if (texture == null)
            {
                return;
            }
            this.mainButtonsImage.enabled = true;
            // The sprite spans the whole texture, pivots at its centre at 1 pixel per unit, and
            // SetNativeSize sizes the image to the texture's pixel dimensions.
            this.mainButtonsImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
            this.mainButtonsImage.SetNativeSize();
        });
    }
}
