/*
 * Shows the current language's icon and steps to the next or previous language with two buttons.
 * The icon follows Localization.LanguageChanged, which is subscribed in Awake and removed in
 * OnDestroy so the static event drops the destroyed panel.
 */
using System;
using System.Collections.Generic;
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Velnezo.StandAloneGames.GUI.Settigns
{
    public class LanguagePanel : MonoBehaviour
    {
        [SerializeField] private List<LanguageData> languagesDatas = new List<LanguageData>();
        [SerializeField] private Image languageIcon;
        [SerializeField] private AnimatedButton rightButton;
        [SerializeField] private AnimatedButton leftButton;

        private void Awake()
        {
            rightButton.SetOnClick(OnRightButtonClicked);
            leftButton.SetOnClick(OnLeftButtonClicked);

            // First throws if languagesDatas has no entry for the language, so the list needs one
            // entry per selectable language.
            languageIcon.sprite = languagesDatas.First(d => d.Language == Localization.CurrentLanguage).Sprite;
            Localization.LanguageChanged += OnLanguageChanged;
        }

        private void OnDestroy()
        {
            Localization.LanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(Localization.Language language)
        {
            languageIcon.sprite = languagesDatas.First(d => d.Language == language).Sprite;
        }

        private void OnRightButtonClicked(GameObject sender, EventArgs args)
        {
            Localization.SetNextLanguage();
        }

        private void OnLeftButtonClicked(GameObject sender, EventArgs args)
        {
            Localization.SetPreviousLanguage();
        }
    }


    /// <summary>
    /// Pairs a sprite with a language for editing in the Inspector.
    /// </summary>
    [Serializable]
    public class LanguageData
    {
        public Sprite Sprite;
        public Localization.Language Language;
    }
}
