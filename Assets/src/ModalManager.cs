/*
 * Keeps a stack of open modal viewers and is the single entry point for showing and hiding alerts,
 * settings, language and parent-gate dialogs. Each Show method builds the data object for its
 * dialog and pushes a viewer through DisplayTargetViewer. That method reports the opening, plays a
 * sound, disables the swipe camera and deactivates the viewers beneath. HideModal pops the top
 * viewer and reactivates the next one, restoring the camera once the stack is empty. Server
 * messages go to a direct link, a call alert or a plain alert depending on their type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braredex.AppServer;
using static AudioProvider;

using Weldano.View.ParentConfirm;

using UnityEngine;

using UnityLibrary.View;


public class ModalManager : MonoBehaviour
{
    #region Static
    public static ModalManager Instance { get; private set; }

    /// <summary>
    /// Same test as HasModalOpened: true while at least one viewer is on the stack.
    /// </summary>
    public bool IsShowingModal { get { return openedViewers.Count > 0; } }

    #endregion

    #region Serialize fields

    [SerializeField]
    private SettingsGUI settingsModal;
    [SerializeField]
    private ParentConfirmCalculateGUI parentConfirmCalculateModal;
    [SerializeField]
    private ParentConfirmHolderGUI parentConfirmHolderModal;
    [SerializeField]
    private SelectLanguageGUI languageModal;
    [SerializeField]
    private SimpleAlert simpleAlertModal;
    [SerializeField]
    private CallAlert callAlertModal;
    [SerializeField]
    private ExitAlert exitAlert;
    [SerializeField]
    private SalesAlert salesAlert;

    #endregion

    #region Fields

    /// <summary>
    /// Stack of shown viewers. The last entry is the active one and the only one HideModal removes.
    /// </summary>
    readonly List<IModalViewer> openedViewers = new List<IModalViewer>();
    /// <summary>
    /// Viewers that each own one data type, looked up by the runtime type of the data passed in.
    /// </summary>
    readonly Dictionary<Type, IModalViewer> singleTargetViewers = new Dictionary<Type, IModalViewer>();

    public enum ModalType
    {
        Exit,
        ParentGate,
        LastLevel,
        LevelLoading,
        LevelClosed,
        ServerMessage,
        Discount,
        Call,
        Settings,
        Language,
        BadConnection,
        NoContent,
        Sale,    
    }
    #endregion

    #region Unity methods

    private void Awake()
    {
        // Only the first instance becomes Instance. A later one logs a message but still registers
        // its own static modals.
        if (Instance != null)
        {
            Debug.Log("ModalManager already exists!");
        }
        else
        {
            Instance = this;
        }
        AddStaticModals();
    }

    private void AddStaticModals()
    {
        // Dictionary.Add throws on an existing key, so these viewers must report distinct
        // TargetType values.
        if (settingsModal!= null)
            singleTargetViewers.Add(settingsModal.TargetType, settingsModal);
        if (languageModal != null)
            singleTargetViewers.Add(languageModal.TargetType, languageModal);
    }
    #endregion

    #region Show modals methods

    public void ShowSecureModal(Action onConfirm)
    {
        ShowSecureModal(new ParentConfrirmData(onConfirm));
    }

    public void ShowSecureModal(ParentConfrirmData target)
    {
        DisplayTargetViewer(target, parentConfirmHolderModal, ModalType.ParentGate);
    }

    public void ShowSettingsModal()
    {
        DisplayTargetViewer(new SettingsData(), ModalType.Settings);
    }

    public void ShowLanguageModal()
    {
        DisplayTargetViewer(new LanguageData(), ModalType.Language);
    }

    public void ShowExitModal(System.Action onConfirm)
    {
        DisplayTargetViewer(new AlertData(onConfirm, HideModal), exitAlert, ModalType.Exit);
    }

    public void ShowCourceNotExistsModal()
    {
		var canvas = gameObject.GetComponent<Canvas>();
		// Moves the manager's canvas to the "Loading" sorting layer so this alert draws on that
		// layer.
		canvas.sortingLayerName = "Loading";
        AlertData data = new AlertData("OK", "no_content_alert_1", "no_content_alert_2");
        DisplayTargetViewer(data, simpleAlertModal, ModalType.NoContent);
    }

    public void ShowLevelAlertModal(System.Action onConfirm)
    {
        AlertData data = new AlertData("playNowButton", "level_access_alert_1", "level_access_alert_2", onConfirm);
        DisplayTargetViewer(data, simpleAlertModal, ModalType.LevelClosed);
    }

    public void ShowBadConnectionModal(System.Action onConfirm)
    {
        DisplayTargetViewer(new AlertData(onConfirm, HideModal), simpleAlertModal, ModalType.BadConnection);
    }

    public void ShowLevelDownloadModal(System.Action onConfirm)
    {
        AlertData data = new AlertData("playNowButton", "level_downloading_alert_1", "level_downloading_alert_2", onConfirm);
        DisplayTargetViewer(data, simpleAlertModal, ModalType.LevelLoading);
    }

    public void ShowLastLevelModal()
    {
        AlertData data = new AlertData("playNowButton", "last_level_alert_1", "last_level_alert_2");
        DisplayTargetViewer(data, simpleAlertModal, ModalType.LastLevel);
    }

    private void ShowCallModal(ServerMessage message)
    {
        DisplayTargetViewer(new AlertData(message), callAlertModal, ModalType.Call);
    }

    private void ShowServerMessageModal(ServerMessage message)
    {
        DisplayTargetViewer(new AlertData(message), simpleAlertModal, ModalType.ServerMessage);
    }

    public void ShowSaleModal(SalelInfo salelInfo)
    {
        // A sale with an empty message for this phase shows nothing.
        if(!string.IsNullOrEmpty(salelInfo.modalSettings.regularSaleModalMessage))
            DisplayTargetViewer(new SaleAlertData(salelInfo), salesAlert, ModalType.Sale);
    }

    public void ShowSaleFinishModal(SalelInfo salelInfo)
    {
        if (!string.IsNullOrEmpty(salelInfo.modalSettings.finishSaleModalMessage))
            DisplayTargetViewer(new SaleAlertData(salelInfo, true), salesAlert, ModalType.Sale);
    }

    #endregion

    #region Private methods
    private void DisplayTargetViewer(ModalData obj, IModalViewer modalViewer, ModalType type)
    {
        // The report is sent before anything is shown, carrying the ModalType name and true for
        // opening. HideModal and HideAllModals send the matching false.
        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MODAL,
                                                     new NotificationArgsModalReporting(type.ToString(), true));
        
        SoundPlayer.PlayStaticSound("StaticSounds/GUI/modal");
        SetSwipeCameraActivity(false);
        
        // Every viewer already on the stack is deactivated, leaving only the new one active.
        // HideModal turns the next one back on.
        foreach(var opened in openedViewers)
        {
            opened.SetActivity(false);
        }

        // The type is stored on the viewer so HideModal can report the same name when this entry
        // is popped.
        modalViewer.ModalType = type;
        openedViewers.Add(modalViewer);
        modalViewer.Show(obj);
    }

    private void DisplayTargetViewer(ModalData obj, ModalType type)
    {
        IModalViewer singleViewer = null;
        Type objType = obj.GetType();
        
        // If no viewer is registered for the data's exact runtime type, nothing is shown, reported
        // or pushed.
        if (singleTargetViewers.TryGetValue(objType, out singleViewer))
            DisplayTargetViewer(obj, singleViewer, type);
    }
    #endregion

    #region Public methods

    public void TryShowMessageFromServer()
    {
        ServerMessage message = GameModel.Player.GetMessage();

        if (message == null)
        {
            return;
        }

        // An expireDate of 0 means no expiry. Otherwise a message whose expiry has passed is
        // dropped; for example, expireDate 100 against a current timestamp of 200 is skipped.
        if (message.expireDate != 0 && message.expireDate < Utils.GetTimestamp())
        {
            return;
        }

        // Forced messages skip the dialog and hand the link straight to AppServer.
        if (message.type.Contains("force") || message.force)
        {
            AppServer.ProcessLink(message.link, true);
            return;
        }

        // A call-type message with no link falls through to the plain server-message alert.
        if (message.type.Contains("call") && !string.IsNullOrEmpty(message.link))
        {
            ShowCallModal(message);
        }
        else
        {
            ShowServerMessageModal(message);
        }
    }

    private void SetSwipeCameraActivity(bool isEnabled)
    {
        // If there is no main camera, or it has no SwipeCamera, there is nothing to toggle.
        if (Camera.main != null)
        {
            var cam = Camera.main.GetComponent<SwipeCamera>();
            if (cam != null)
            {
                cam.enabled = isEnabled;
            }
        }
    }

    public void HideModal()
    {
        if (openedViewers.Count <= 0) { return; }

        // Only the top viewer is popped. For example, with [settings, language] open, language is
        // hidden and settings becomes active again.
        var modalViewer = openedViewers.Last();
        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MODAL,
                                                     new NotificationArgsModalReporting(modalViewer.ModalType.ToString(), false));
        modalViewer.Hide();
        
        openedViewers.Remove(openedViewers.Last());
        
        if(openedViewers.Count > 0)
            openedViewers.Last().SetActivity(true);
        else
        {
            // The swipe camera comes back only when no modal remains.
            SetSwipeCameraActivity(true);
        }
    }

    public bool HasModalOpened()
    {
        return openedViewers.Count > 0;
    }

    public void HideAllModals()
    {
        // Viewers are hidden in stack order without reactivating any of them. The list is then
        // cleared and the camera restored.
        foreach (var item in openedViewers)
        {
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_MODAL,
                                                         new NotificationArgsModalReporting(item.ModalType.ToString(), false));
            item.Hide();
        }
        openedViewers.Clear();
        SetSwipeCameraActivity(true);
    }
    #endregion
}
