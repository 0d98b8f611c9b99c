/*
 * Turns raw taps and right drops into judged notifications: each is submitted to the card's
 * success algorithm and re-posted as a right or wrong tap or drop. Init needs a CardComponent on
 * the same object.
 */
using UnityEngine;

public class HibrideEngine : Engine
{
	public void Init()
	{
        card = GetComponent<CardComponent>();
		NotificationCenter.Instance.AddObserver (this, OnTap, NotificationName.ON_TAP);
		NotificationCenter.Instance.AddObserver (this, OnDrop, NotificationName.ON_RIGHT_DROP);
	}

    void OnTap(Notification notification)
    {
        NotificationName name = card.SubmitSuccessAction(notification)? NotificationName.ON_RIGHT_TAP_ACTION : NotificationName.ON_WRONG_TAP_ACTION;
        // Posted by the engine, with the tapped object passed along.
        NotificationCenter.Instance.PostNotification(this, name, notification.sender);
    }
    void OnDrop(Notification notification)
    {
        NotificationName name = card.SubmitSuccessAction(notification) ? NotificationName.ON_RIGHT_DROP : NotificationName.ON_WRONG_DROP;
        // Posted from the dragged object with the original receiver, so drop listeners see both
        // the object and its target.
        NotificationCenter.Instance.PostNotification(notification.sender, name, notification.reciever);
    }
}
