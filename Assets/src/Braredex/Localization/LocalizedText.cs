/*
 * Puts localized text into a UI Text on the same GameObject or, if there is none, a TextMesh.
 * Awake caches the components, loads the shared fonts if needed and subscribes to LanguageChanged.
 * If the inspector left the id empty, Awake also takes the component's current text as the string
 * id. Start then applies the translation, and every later language change reapplies it. Text given
 * through SetTextDirectly is shown as-is and ignores language changes until SetIdDirectly supplies
 * an id again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braredex.Localization
{
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// The font fields are static, so every instance shares them; LoadFont assigns them.
        /// </summary>
        [SerializeField]
        public static Font originalFont;
        public static Font paywallFontBold;
        public static Font paywallFontItalic;
        private Text uiText;
        private TextMesh meshText;

        [SerializeField]
        private string localizedTextID = string.Empty;
        /// <summary>
        /// False after SetTextDirectly, which makes OnLanguageChanged skip so literal text is not
        /// overwritten by a lookup.
        /// </summary>
        private bool hasLocalInStrings = true;

        public string DirectLocalizedText
        {
            set
            {
                SetIdDirectly(value);
            }
        }

        /// <summary>
        /// Subscribing to the static event here needs the matching unsubscribe in OnDestroy.
        /// Without it, the event would keep calling into destroyed components.
        /// </summary>
        void Awake()
        {
            uiText = GetComponent<Text>();
            meshText = GetComponent<TextMesh>();

            if (originalFont == null)
            {
                LoadFont();
            }

            Localization.LanguageChanged += OnLanguageChanged;
            // Must follow the component lookups, because it reads the authored text from whichever
            // component was found.
            SetDefaultId();
        }

        /// <summary>
        /// Also called from the CurrentLanguage setter. It loads the same three fonts from
        /// Resources/Fonts whichever language is current.
        /// </summary>
        public static void LoadFont()
        {
            Localization.Language langugage = Localization.CurrentLanguage;

            originalFont = Resources.Load<Font>("Fonts/DRAguSans-Bold");
            paywallFontBold = Resources.Load<Font>("Fonts/Roboto-Bold");
            paywallFontItalic = Resources.Load<Font>("Fonts/Roboto-Italic");
        }

        void Start()
        {
            // Applies the text in Start, after all Awake calls, so the id taken in SetDefaultId is
            // used.
            OnLanguageChanged(Localization.CurrentLanguage);
            DeisableResizeTextForBestFitJapanese();
        }

        void OnDestroy()
        {
            Localization.LanguageChanged -= OnLanguageChanged;
        }

        /// <summary>
        /// Only turns best fit off; switching away from Japanese does not turn it back on.
        /// </summary>
        void DeisableResizeTextForBestFitJapanese()
        {
            if (Localization.CurrentLanguage == Localization.Language.Ja && uiText != null)
            {
                uiText.resizeTextForBestFit = false;
            }
        }

        public void SetIdDirectly(string id)
        {
            DeisableResizeTextForBestFitJapanese();
            localizedTextID = id;
            hasLocalInStrings = true;

            OnLanguageChanged(Localization.CurrentLanguage);
        }

        /// <summary>
        /// Components are fetched again here in case this runs before Awake has cached them. When
        /// both components exist, the UI Text wins.
        /// </summary>
        public void SetTextDirectly(string text)
        {
            DeisableResizeTextForBestFitJapanese();
            localizedTextID = string.Empty;
            hasLocalInStrings = false;

            if (uiText == null)
            {
                uiText = GetComponent<Text>();
            }

            if (meshText == null)
            {
                meshText = GetComponent<TextMesh>();
            }

            if (uiText != null)
            {
                uiText.font = originalFont;
                uiText.text = text;
            }
            else if (meshText != null)
            {
                // A TextMesh draws with its renderer's material, so the font's material is
                // assigned along with the font to keep them matched.
                meshText.GetComponent<MeshRenderer>().material = originalFont.material;
                meshText.font = originalFont;
                meshText.text = text;
            }
        }

        /// <summary>
        /// Ignores its argument; GetString reads Localization.CurrentLanguage itself.
        /// </summary>
        private void OnLanguageChanged(Localization.Language language)
        {
            DeisableResizeTextForBestFitJapanese();
            if (!hasLocalInStrings)
            {
                return;
            }

            if (uiText != null)
            {
                ManageUiText();
            }
            else if (meshText != null)
            {
                ManageTextMesh();
            }
        }

        private void SetDefaultId()
        {
            // Only when nothing was set in the inspector; the authored text then becomes the
            // lookup key, e.g. a label reading "OK" looks up "OK".
            if (string.IsNullOrEmpty(localizedTextID))
            {
                if (uiText != null)
                {
                    localizedTextID = uiText.text;
                }
                else if (meshText != null)
                {
                    localizedTextID = meshText.text;
                }
            }
        }

        private void ManageTextMesh()
        {
            if (string.IsNullOrEmpty(localizedTextID))
            {
                return;
            }
            // Sets the renderer material to the font's material along with the font, as in
            // SetTextDirectly.
            meshText.GetComponent<MeshRenderer>().material = originalFont.material;
            meshText.font = originalFont;
            meshText.text = Localization.GetString(localizedTextID);
        }

        private void ManageUiText()
        {
            if (string.IsNullOrEmpty(localizedTextID))
            {
                return;
            }
            uiText.font = originalFont;
            uiText.text = Localization.GetString(localizedTextID);
        }

        public void SetNeededFont()
        {
        }
    }
}
