/*
 * Runs the map screen's HUD. Start hooks up the settings and progress-bar buttons, hides the
 * Facebook button and listens for completed purchases until OnDestroy. Every click handler first
 * returns early while an InputBlocker exists and is blocked. It then opens the settings modal,
 * reloads the map, or loads the paywall tagged with where the tap came from. Update caches the
 * main camera transform once the map logic and its character exist.
 */
using UnityEngine;

using UnityEngine.UI;

public class MapGUI : MonoBehaviour
{
    #region Serialize fields

    [SerializeField]
    private Button lockButton;

    [SerializeField]
    private Button progressBarButton;

    [SerializeField]
    private AnimatedButton settingsButton;

    [SerializeField]
    private AnimatedButton facebookButton;

    [SerializeField]
    private Text timerText;

    #endregion

    #region Private fields

    private bool leftVisible;

    private bool rightVisible;

    private Button leftArrowButton;

    private Button rightArrowButton;

    private Transform cameraTransform;

    #endregion

    #region Unity methods

    private void Start()
    {
        this.settingsButton.SetOnClick(this.OnSettingsButton);
        this.progressBarButton.onClick.AddListener(this.OnProgressBarButton);
        this.facebookButton.gameObject.SetActive(false);
        // purchaseComplete lives on the shared Holder.purchaseManager, so OnDestroy removes this
        // subscription to stop callbacks into a destroyed component.
        Holder.purchaseManager.purchaseComplete += this.OnChapterPurchased;
    }

    private void OnDestroy()
    {
        Holder.purchaseManager.purchaseComplete -= this.OnChapterPurchased;
    }

    private void OnChapterPurchased()
    {
        HandleDiscountButton();
    }

    private void Update()
    {
        // The camera is not looked up until MapLogic and its mapCharacter exist. After it is
        // cached, the null check below prevents a Camera.main lookup on every frame.
        if (MapLogic.Instance == null || MapLogic.Instance.mapCharacter == null)
        {
            return;
        }

        if (this.cameraTransform == null)
        {
            this.cameraTransform = Camera.main.transform;
        }
    }
    #endregion

    #region Private methods

    private void HandleDiscountButton(Notification obj = null)
    {     
    }

    void OnDisable()
    {
        SaleController.timerTick -= ChangeTimer;
    }

    private void ChangeTimer(string time)
    {
        timerText.text = time;        
    }

    private void OnParentButton(GameObject responder, System.EventArgs args)
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        SceneLoader.Instance.ShowDashboard();
    }

    private void OnLockButton()
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        // Flips the developer unlock flag and reloads the Map scene with its GUI, so the map is
        // rebuilt under the new setting.
        Holder.DevSetting.IsUnlocked = !Holder.DevSetting.IsUnlocked;
        SceneLoader.Instance.LoadScene("Map", "GUI", false);
    }

    private void OnSettingsButton(GameObject responder, System.EventArgs args)
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        ModalManager.Instance.ShowSettingsModal();
    }

    private void OnProgressBarButton()
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        // Without valid paywall info the tap does nothing instead of opening the paywall.
        if (!GameModel.PaywallInfo.IsValid)
        {
            return;
        }

        SceneLoader.Instance.LoadPaywall(PaywallSourceType.Map);
    }

    private void OnFacebookButton(GameObject responder, System.EventArgs args)
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        // The paywall handlers differ only in the PaywallSourceType passed, which tells the
        // paywall which HUD element opened it.
        SceneLoader.Instance.LoadPaywall(PaywallSourceType.Facebook);
    }

    private void OnPremiumButton(GameObject responder, System.EventArgs args)
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }

        SceneLoader.Instance.LoadPaywall(PaywallSourceType.PremiumButton);
    }

    private void OnSaleButton(GameObject responder, System.EventArgs args)
    {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
        {
            return;
        }        

        SceneLoader.Instance.LoadPaywall(PaywallSourceType.SaleTimer);
    }

    #endregion
}
