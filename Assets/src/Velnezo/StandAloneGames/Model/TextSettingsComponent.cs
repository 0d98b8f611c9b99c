/*
 * Configurate looks the model up, hides the object when none is kept under the key, and otherwise
 * sets position, colour and font size; the Direct setters change text or size without the model.
 */
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.Model
{
    /// <summary>
    /// Lays out this object's Text from the text model the product's UI settings keep under a key.
    /// </summary>
    public class TextSettingsComponent : MonoBehaviour
    {
        private Text text;

        private Text Text
        {
            // Found on first use and then reused.
            get { return text ?? (text = GetComponent<Text>()); }
        }

        public void Configurate(string key)
        {
            // A model under the key that is not a TextModel makes this cast throw.
            TextModel model = (TextModel)StandaloneMainStorage.Instance.ApplicationManager.App.UiSettingsStorage.GetModel(key);

            if (model == null)
            {
                gameObject.SetActive(false);
                return;
            }

            transform.localPosition = model.LocalPosition;
            Text.color = ColorUtils.HexToColor(model.MainHexColor);
            Text.fontSize = model.FontSize;
        }

        public void SetTextDirectly(string value)
        {
            Text.text = value;
        }

        public void SetFontSizeDirectly(int size)
        {
            Text.fontSize = size;
        }
    }
}
