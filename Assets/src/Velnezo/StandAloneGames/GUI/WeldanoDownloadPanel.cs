/*
 * Holds a download panel whose button only raises WeldanoDownloadButtonClicked for listeners to
 * handle. Opening the store page is a separate call, ShowWeldanoPage, which hands a fixed app link
 * to AppServer.ProcessLinkWithoutVerification.
 */
using System;
using Braredex.AppServer;
using Velnezo.StandAloneGames.GUI;
using Braredex.SWF;
using Velnezo.StandAloneGames.Other;
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.GUI 
{
/// <summary>
/// An empty data type, so the panel can implement IPanel with a type argument that carries nothing.
/// </summary>
public class WeldanoData
{
}

public class WeldanoDownloadPanel : MonoBehaviour, IPanel<WeldanoData>
{
    [SerializeField]
    private LocalizedText downLoadButtonText;

    [SerializeField]
    private LocalizedText previewText;

    [SerializeField]
    private AnimatedButton downloadButton;

    private const string WELDANO_APP_LINK =
        "apps-https://play.google.com/store/apps/details?id=com.velnezo.weldano";

        private const int TOPIC_PREFIX_LENGTH = 3;

        public event Action WeldanoDownloadButtonClicked = () => {};

        private void Awake()
        {
            // The click handler is attached once in Awake and never removed.
            downloadButton.SetOnClick(OnDownloadButtonClicked);
        }

        public void Show(WeldanoData target)
        {

        }

        public void Hide()
        {

        }

        public void ShowWeldanoPage()
        {
            AppServer.ProcessLinkWithoutVerification(WELDANO_APP_LINK);
        }

        private void OnDownloadButtonClicked(GameObject sender, EventArgs args)
        {
            WeldanoDownloadButtonClicked.InvokeSelf();
        }
    }
}
