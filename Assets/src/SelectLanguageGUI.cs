/*
 * Runs the language-picker modal. Each time it is enabled, it rebuilds the language-to-button map
 * and the button list, makes every button interactable again and disables the current language's
 * button. In Start, which Unity runs after the first OnEnable so the map already exists, buttons
 * for unsupported languages are hidden and the rest get click handlers and a grid layout. A click
 * only records the language and opens a parent-confirmation modal. The language is switched, and
 * the game reloaded from the Init scene, only through the confirm action passed to that modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braredex.Localization;

using UnityEngine;
using UnityEngine.UI;

using UnityLibrary.View;

public class LanguageData : ModalData
{
    public LanguageData()
    {  

    }
}

public class SelectLanguageGUI : Modal<LanguageData>
{
    private const string SOURCE = "locale switch";
    private const string DESTINATION = "locale switch";

    /// <summary>
    /// Carries the chosen language through the button's click callback, which passes it back as
    /// plain EventArgs for OnSelectLanguageButton to cast.
    /// </summary>
    private class SelectLanguageArgs : EventArgs
    {
        public Localization.Language language;

        public SelectLanguageArgs(Localization.Language lang)
        {
            language = lang;
        }
    }

    [SerializeField] private AnimatedButton closeButton;
    [SerializeField] private AnimatedButton selectEnButton;
    [SerializeField] private AnimatedButton selectRuButton;
    [SerializeField] private AnimatedButton selectUaButton;
    [SerializeField] private AnimatedButton selectDeButton;
    [SerializeField] private AnimatedButton selectFrButton;
    [SerializeField] private AnimatedButton selectItButton;
    [SerializeField] private AnimatedButton selectEsButton;
    [SerializeField] private AnimatedButton selectPtButton;
    [SerializeField] private AnimatedButton selectChButton;
    [SerializeField] private AnimatedButton selectJaButton;
    [SerializeField] private AnimatedButton selectKoButton;

    [SerializeField] private Vector2 gridSize = new Vector2(608, 534);
    [SerializeField] private int buttonsCountOnLine = 4;
    [SerializeField] private float horizontalOffset = 120f;
    [SerializeField] private float verticalOffset = 140f;

    private List<AnimatedButton> animatedButtonsList;
    private Dictionary<Localization.Language, AnimatedButton> buttonsBinding;

    /// <summary>
    /// Language from the last click, held until the confirmation modal calls SetNewLanguage.
    /// </summary>
    private Localization.Language newLang = Localization.Language.En;

    public SelectLanguageGUI()
    {
        
    }

	private void Start()
	{
		fader.GetComponent<Button>().onClick.AddListener(ModalManager.Instance.HideModal);
        
        closeButton.SetOnClick(OnCloseButton);

        var allowedLanguages = GameModel.SettingsWrapper.App.SupportedLanguages;
        
        // Supported languages get a handler carrying their key. The others are deactivated, which
        // also keeps them out of the layout, because ResizeGridOfButtons places only active
        // buttons.
        foreach(KeyValuePair<Localization.Language, AnimatedButton> pair in buttonsBinding)
        {
            if(allowedLanguages.Contains(pair.Key))
            {
                pair.Value.SetOnClick(OnSelectLanguageButton, new SelectLanguageArgs(pair.Key));
            }
            else
            {
                pair.Value.gameObject.SetActive(false);
            }
        }
        // Must come after the hiding loop so the grid is built from the visible buttons.
        ResizeGridOfButtons();
    }

    private void OnEnable()
    {
        // Rebuilt on every enable; Start and ResizeGridOfButtons both read this map.
        FillButtonsBindingDictionary();
        animatedButtonsList = new List<AnimatedButton>();
        AddAnimatedButtonsToCollection();

        foreach (AnimatedButton button in animatedButtonsList)
        {
            // Every button, close button included, is made interactable again, so the one disabled
            // on an earlier opening works before InitLanguageButtons disables the current
            // language's button.
            button.Reset();
            button.Interactable = true;
        }

        InitLanguageButtons();
    }

    /// <summary>
    /// Places active buttons in full rows of buttonsCountOnLine, then centres the leftovers on one
    /// extra row. With all 11 active and the defaults, there are 2 full rows: x = -304 +
    /// 120*(column+1) gives -184, -64, 56, 176 and y = 297 - 140*(row+1) gives 157, 17. The 3
    /// leftovers get restCount (11-8-1)/2 = 1, so x = -120, 0, 120 at y = -123.
    /// </summary>
    private void ResizeGridOfButtons()
    {
        List<AnimatedButton> buttons =
            (from pair in buttonsBinding where pair.Value.gameObject.activeSelf select pair.Value).ToList();
        int linesCount = buttons.Count / buttonsCountOnLine;
        int counter = 0;
        for(int i = 0; i < linesCount; i++)
        {
            for(int j = 0; j < buttonsCountOnLine; j++)
            {
                buttons[counter].transform.localPosition =
                    new Vector3( -gridSize.x / 2f + horizontalOffset * (j + 1), 30 + gridSize.y / 2f - verticalOffset * (i + 1));
                counter++;
            }
        }
        // This is the number of spacings the leftover row shifts left to sit centred. It is
        // clamped at zero, so a single leftover lands at x = 0.
        float restCount = buttons.Count - (buttonsCountOnLine * linesCount) - 1;
        if(restCount <= 0f)
        {
            restCount = 0f;
        }
        restCount /= 2f;

        for(int i = buttonsCountOnLine * linesCount; i < buttons.Count; i++)
        {
            buttons[i].transform.localPosition =
                new Vector3( -restCount * horizontalOffset + horizontalOffset * (i - buttonsCountOnLine * linesCount),
                    (30 + gridSize.y / 2f - verticalOffset * (linesCount + 1)));
        }

        buttons.Clear();
    }

    private void FillButtonsBindingDictionary()
    {
        buttonsBinding = new Dictionary<Localization.Language, AnimatedButton>
        {
            {Localization.Language.En, selectEnButton },
            {Localization.Language.De, selectDeButton },
            {Localization.Language.Fr, selectFrButton },
            {Localization.Language.It, selectItButton },
            {Localization.Language.Es, selectEsButton },
            {Localization.Language.Pt, selectPtButton },
            {Localization.Language.Uk, selectUaButton },
            {Localization.Language.Ru, selectRuButton },
            {Localization.Language.Zh, selectChButton },
            {Localization.Language.Ja, selectJaButton },
            {Localization.Language.Ko, selectKoButton },
        };
    }

    private void AddAnimatedButtonsToCollection()
    {
        animatedButtonsList.Add(closeButton);
        animatedButtonsList.Add(selectEnButton);
        animatedButtonsList.Add(selectRuButton);
        animatedButtonsList.Add(selectUaButton);
        animatedButtonsList.Add(selectDeButton);
        animatedButtonsList.Add(selectFrButton);
        animatedButtonsList.Add(selectItButton);
        animatedButtonsList.Add(selectEsButton);
        animatedButtonsList.Add(selectPtButton);
        animatedButtonsList.Add(selectChButton);
        animatedButtonsList.Add(selectJaButton);
        animatedButtonsList.Add(selectKoButton);
    }

    private void InitLanguageButtons()
    {
        // Blocks picking the active language again; relies on the current language being one of
        // the bound keys.
        buttonsBinding[Localization.CurrentLanguage].Interactable = false;
    }

    private void OnCloseButton(GameObject responder, EventArgs args)
    {
        ModalManager.Instance.HideModal();
    }

    private void OnSelectLanguageButton(GameObject responder, EventArgs args)
    {
        // The language is only stored here; SetNewLanguage applies it when the confirmation modal
        // runs it.
        newLang = ((SelectLanguageArgs)args).language;
        ModalManager.Instance.ShowSecureModal(new ParentConfrirmData(SOURCE, DESTINATION, SetNewLanguage));
    }

    /// <summary>
    /// Switches the language first, so the locale-switch notification and the reloaded Init scene
    /// both see it. Then it stops music and content updates, clears the last played level and
    /// reloads.
    /// </summary>
    private void SetNewLanguage()
    {
        Localization.CurrentLanguage = newLang;
        SceneLoader.Instance.ShowLoadingScreen();
        AudioProvider.BackgroundMusicPlayer.StopAllSounds();
        Holder.ContentUpdater.Stop();
        GameModel.Player.LastLevelPlayedId = string.Empty;
        NotificationCenter.Instance.PostNotification(this, NotificationName.ON_LOCALE_SWITCH);
        SceneLoader.Instance.LoadScene("Init", "GUI", false);
    }
}
