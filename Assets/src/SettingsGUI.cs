/*
 * Runs the settings modal, with close and language buttons, a privacy-policy link, and three
 * toggles that mute or unmute music, voice and effects independently and fade their icons to
 * match. Start wires the fader and the persistent buttons once. OnEnable and OnDisable wire the
 * sound toggles and post settings-opened and settings-closed notifications each time the modal is
 * shown or hidden. On enable it also shows the current language's flag and resets the close and
 * language buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Braredex.SWF;
using Braredex.Localization;
using UnityLibrary;
using UnityLibrary.View;
using UIWidgets;
using Prime31;

public class SettingsGUI : Modal<SettingsData>
{
    [SerializeField] private AnimatedButton closeSettingsButton;
    [SerializeField] private AnimatedButton selectLanguageButton;

    [SerializeField] private AnimatedButton loginLogoutButton;

    [SerializeField] private AnimatedButton licenseButton;
    [SerializeField] private Text loginLogoutText;

    [SerializeField] private GameObject selectLanguagePanel;

    /// <summary>
    /// Indexed by language in the order used in ShowCurrentLanguageFlag, so it needs at least
    /// eleven sprites in that order.
    /// </summary>
    [SerializeField] private Sprite[] flags;
    [SerializeField] private GameObject currentLangeageNormalIcon;
    [SerializeField] private GameObject currentLanguageHighlightedIcon;

    [SerializeField] private AnimatedRoundButton settingsPanelMusicButton;
    [SerializeField] private AnimatedRoundButton settingsPanelVoiceButton;
    [SerializeField] private AnimatedRoundButton settingsPanelEffectButton;

    [SerializeField] private Image settingsPanelMusicButtonBackImage;
    [SerializeField] private Image settingsPanelMusicButtonIconImage;
    [SerializeField] private Image settingsPanelVoiceButtonBackImage;
    [SerializeField] private Image settingsPanelVoiceButtonIconImage;
    [SerializeField] private Image settingsPanelEffectButtonBackImage;
    [SerializeField] private Image settingsPanelEffectButtonIconImage;

    private void Start() 
    {
        // Tapping outside the panel hides the modal through ModalManager, the same as the close
        // button.
        fader.GetComponent<Button>().onClick.AddListener(ModalManager.Instance.HideModal);

        closeSettingsButton.SetOnClick(OnCloseSettingsButton);
        selectLanguageButton.SetOnClick(OnSelectLanguageButton);
        licenseButton.SetOnClick(OnLicenseButton);
        // The login/logout row is hidden by deactivating the button's parent object.
        loginLogoutButton.transform.parent.gameObject.SetActive(false);
    }
    void OnEnable()
    {
        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SETTINGS_OPENED);
        settingsPanelMusicButton.SetOnClick(SettingsPanelMusicButton);
        settingsPanelVoiceButton.SetOnClick(SettingsPanelVoiceButton);
        settingsPanelEffectButton.SetOnClick(SettingsPanelEffectsButton);
        // Repaints the toggles from the players' current mute flags, which can also be changed
        // elsewhere, such as by the pause panel's audio buttons.
        SetSoundsButtonsActivity();
        ShowCurrentLanguageFlag();
        closeSettingsButton.Reset();
        selectLanguageButton.Reset();
    }

    private void OnDisable()
    {
        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SETTINGS_CLOSED);
        settingsPanelMusicButton.SetOnClick(null);
        settingsPanelVoiceButton.SetOnClick(null);
        settingsPanelEffectButton.SetOnClick(null);
    }

    private void OnCloseSettingsButton(GameObject responder, EventArgs args) 
    {
        ModalManager.Instance.HideModal();
    }
    private void OnSelectLanguageButton(GameObject responder, EventArgs args) 
    {
        ModalManager.Instance.ShowLanguageModal();
    }
    /// <summary>
    /// Logs out when logged in. Otherwise it logs in, running Init first when the wrapper is not
    /// initialized. The label changes only on success, and login errors are ignored.
    /// </summary>
    private void OnLoginButtonPressed(GameObject responder, EventArgs args)
    {
        if (FacebookWrapper.Instance.IsLoggedIn)
        {
            FacebookWrapper.Instance.Logout();
            loginLogoutText.text = "Log in";
        }
        else
        {
            if(FacebookWrapper.Instance.Initialized)
            {
                FacebookWrapper.Instance.Login(() =>
                {
                    loginLogoutText.text = "Log out";
                }
                , error =>
                {
                });
            }
            else
            {
                FacebookWrapper.Instance.Init(() =>
                {
                    FacebookWrapper.Instance.Login(() =>
                    {
                        loginLogoutText.text = "Log out";
                    }
                    , error =>
                    {
                    });
                });
            }
        }
    }
    /// <summary>
    /// Opens the paywall with Settings as its source, then hides every modal, not just this one.
    /// </summary>
    private void OnPaywallButton(GameObject responder, EventArgs args) 
    {
        SceneLoader.Instance.LoadPaywall(PaywallSourceType.Settings);
        ModalManager.Instance.HideAllModals();
    }
    private void OnLicenseButton(GameObject responder, EventArgs args) 
    {
        Braredex.AppServer.AppServer.ProcessLink("http://app.example/site/PrivacyPolicy.html", true);
    }       
    private void SettingsPanelMusicButton(GameObject responder, EventArgs args)
    {
        // Each toggle flips one player's mute flag and then repaints all three buttons.
        AudioProvider.BackgroundMusicPlayer.IsMute = !AudioProvider.BackgroundMusicPlayer.IsMute;
        SetSoundsButtonsActivity();
    }
    private void SettingsPanelVoiceButton(GameObject responder, EventArgs args)
    {
        AudioProvider.VoicePlayer.IsMute = !AudioProvider.VoicePlayer.IsMute;
        SetSoundsButtonsActivity();
    }
    private void SettingsPanelEffectsButton(GameObject responder, EventArgs args)
    {
        AudioProvider.SoundPlayer.IsMute = !AudioProvider.SoundPlayer.IsMute;
        SetSoundsButtonsActivity();
    }
    private void SetSoundsButtonsActivity()
    {
        // White at half alpha, so muted icons and backgrounds appear faded rather than recoloured.
        Color gray = new Color(1f, 1f, 1f, 0.5f);
        if (AudioProvider.BackgroundMusicPlayer.IsMute)
        {
            settingsPanelMusicButtonIconImage.color = gray;
            settingsPanelMusicButtonBackImage.color = gray;
        }
        else
        {
            settingsPanelMusicButtonIconImage.color = Color.white;
            settingsPanelMusicButtonBackImage.color = Color.white;
        }

        if (AudioProvider.VoicePlayer.IsMute)
        {
            settingsPanelVoiceButtonIconImage.color = gray;
            settingsPanelVoiceButtonBackImage.color = gray;
        }
        else
        {
        
            settingsPanelVoiceButtonIconImage.color = Color.white;
            settingsPanelVoiceButtonBackImage.color = Color.white;
        }

        if (AudioProvider.SoundPlayer.IsMute)
        {
            settingsPanelEffectButtonIconImage.color = gray;
            settingsPanelEffectButtonBackImage.color = gray;
        }
        else
        {
            settingsPanelEffectButtonIconImage.color = Color.white;
            settingsPanelEffectButtonBackImage.color = Color.white;   
        }
    }

    /// <summary>
    /// Copies one flag sprite to both the normal and highlighted icons. A language not listed here
    /// leaves the icons with whatever sprites they already had.
    /// </summary>
    private void ShowCurrentLanguageFlag()
    {
        Image normal = currentLangeageNormalIcon.GetComponent<Image>();
        Image highlighted = currentLanguageHighlightedIcon.GetComponent<Image>();
        
        switch (Localization.CurrentLanguage)
        {
            case Localization.Language.De:
                normal.sprite = flags[0];
                highlighted.sprite = flags[0];
                break;
            case Localization.Language.En:
                normal.sprite = flags[1];
                highlighted.sprite = flags[1];
                break;
            case Localization.Language.Es:
                normal.sprite = flags[2];
                highlighted.sprite = flags[2];
                break;
            case Localization.Language.Fr:
                normal.sprite = flags[3];
                highlighted.sprite = flags[3];
                break;
            case Localization.Language.It:
                normal.sprite = flags[4];
                highlighted.sprite = flags[4];
                break;
            case Localization.Language.Pt:
                normal.sprite = flags[5];
                highlighted.sprite = flags[5];
                break;
            case Localization.Language.Ru:
                normal.sprite = flags[6];
                highlighted.sprite = flags[6];
                break;
            case Localization.Language.Uk:
                normal.sprite = flags[7];
                highlighted.sprite = flags[7];
                break;
            case Localization.Language.Zh:
                normal.sprite = flags[8];
                highlighted.sprite = flags[8];
                break;
            case Localization.Language.Ja:
                normal.sprite = flags[9];
                highlighted.sprite = flags[9];
                break;
            case Localization.Language.Ko:
                normal.sprite = flags[10];
                highlighted.sprite = flags[10];
                break;
        }
    }
}
