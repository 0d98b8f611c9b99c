/*
 * Hooks a button in Awake so that clicking it loads the PaywallABC scene through SceneLoader.
 */
using UnityEngine;
using System;
using Braredex.AppServer;

public class AppServerTestRequest : MonoBehaviour
{
    [SerializeField]
    private ButtonResponser testAppServButtonResponser;

    private uint counter = 0;

    void Awake()
    {
        testAppServButtonResponser.SetOnClick(OnTestAppServerButton, null);
    }

    private void OnTestAppServerButton(GameObject responder, System.EventArgs args)
    {
        SceneLoader.Instance.LoadScene("PaywallABC");
    }
}
