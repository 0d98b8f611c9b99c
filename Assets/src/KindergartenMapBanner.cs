/*
 * Clickable banner that passes its link to AppServer.ProcessLink unless InputBlocker reports that
 * input is blocked; SetUpLink replaces the link at runtime.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Braredex.AppServer;

public class KindergartenMapBanner  : MonoBehaviour, IPointerClickHandler
{
    public string link;

    void IPointerClickHandler.OnPointerClick(PointerEventData data) 
    {
        if (!InputBlocker.Instance.Blocked)
        {
            AppServer.ProcessLink(link);
        }
    }

    public void SetUpLink(string link)
    {
        this.link = link;
    }

}
