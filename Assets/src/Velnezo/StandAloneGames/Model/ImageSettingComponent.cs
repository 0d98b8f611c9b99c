/*
 * Awake caches the Image component, and a later Configurage call looks up an image model by key
 * and copies its local position and hex colour onto this object's transform and Image.
 */
using Velnezo.StandAloneGames.MainLogic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnezo.StandAloneGames.Model
{
    public class ImageSettingComponent : MonoBehaviour
    {
        private ImageModel uiModel;
        private Image image;
       
       

        private void Awake()
        {
            // Configurage uses this cached reference, so it must run after Awake.
            image = GetComponent<Image>();
        }

        public void Configurage(string key)
        {
            // The direct cast throws if the key maps to a different model type, while a null
            // result passes through to the check below.
            uiModel = (ImageModel)StandaloneMainStorage.Instance.ApplicationManager.App.UiSettingsStorage.GetModel(key);
                   
            if (uiModel == null)
            {
                gameObject.SetActive(false);
                return;
            }
            
            transform.localPosition = uiModel.LocalPosition;
            image.color = ColorUtils.HexToColor(uiModel.MainHexColor);
        }
        
        
    }
}
