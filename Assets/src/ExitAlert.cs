/*
 * Confirms leaving and reports its opening and outcome through NotificationCenter under the name
 * "exit". No and Cancel share one handler that posts Rejected and runs OnCancel, while Yes posts
 * Accepted and runs OnConfirm. The class never hides itself, so closing depends on the callbacks;
 * ModalManager.ShowExitModal supplies HideModal as OnCancel.
 */
using System;

using UnityEngine;

using UnityLibrary.View;

public class ExitAlert : Modal<AlertData>
{
    [SerializeField]
    private AnimatedRoundButton yesButton;
    [SerializeField]
    private AnimatedRoundButton cancelButton;
    [SerializeField]
    private AnimatedRoundButton noButton;

    protected void Awake()
    {
        yesButton.SetOnClick(YesButtonClick);
        noButton.SetOnClick(CloseButtonClick);
        cancelButton.SetOnClick(CloseButtonClick);
    }

	public override void Show(AlertData target)
	{
		base.Show(target);

		NotificationCenter.Instance.PostNotification (this, NotificationName.ON_MODAL_OPENED , 
		                                              new NotificationArgsModal ("exit", string.Empty, string.Empty, NotificationArgsModal.State.Unknown));
	}

    private void CloseButtonClick(GameObject responder, EventArgs args)
    {
		// The notification is posted before the callback runs, so listeners see Rejected even if
		// OnCancel changes scenes.
		NotificationCenter.Instance.PostNotification (this, NotificationName.ON_MODAL_CLOSED , 
		                                              new NotificationArgsModal ("exit", string.Empty, string.Empty, NotificationArgsModal.State.Rejected));


        if (Target.OnCancel != null)
        {
            Target.OnCancel();
        }
    }

    private void YesButtonClick(GameObject responder, EventArgs args)
    {
		// Accepted is reported before OnConfirm runs, in the same order as the reject path.
		NotificationCenter.Instance.PostNotification (this, NotificationName.ON_MODAL_CLOSED , 
		                                              new NotificationArgsModal ("exit", string.Empty, string.Empty, NotificationArgsModal.State.Accepted));

        if (Target.OnConfirm != null)
        {
            Target.OnConfirm();
        }
    }
}
