/*
 * Shows a fader and blocks input between the purchase response notification and the payment
 * notification.
 */
using UnityEngine;

public class ProcessFader : MonoBehaviour
{
    [SerializeField]
    private GameObject fader;

    void Start()
    {
        if (fader == null)
        {
            throw new System.NullReferenceException("Fader is null");
        }

        NotificationCenter.Instance.AddObserver(this, ShowFader, NotificationName.ON_PURCHESE_GOOGLE_RESPONSE);
        NotificationCenter.Instance.AddObserver(this, HideFader, NotificationName.ON_PAYMENT);
    }

    private void HideFader(Notification data)
    {
        InputBlocker.Instance.SetBlockedState(false, typeof(ProcessFader));
        fader.SetActive(false);
    }

    private void ShowFader(Notification data)
    {
        InputBlocker.Instance.SetBlockedState(true, typeof(ProcessFader));
        fader.SetActive(true);
    }

    /// <summary>
    /// Releases the block on destruction so input does not stay locked if the fader was still
    /// showing; the block is keyed by this type.
    /// </summary>
    private void OnDestroy()
    {
        InputBlocker.Instance.SetBlockedState(false, typeof(ProcessFader));
    }
}
