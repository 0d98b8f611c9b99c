/*
 * Holds UI element models keyed by string. AddModel stores one model per key, GetModel looks a
 * model up, and Clear empties the map so it can be refilled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    public class UiSettingsStorage
    {
        public const string HIGH_SCORE_KEY = "highScore";
        public const string HIGH_SCORE_HEADER_KEY = "highScoreHeader";
        public const string CURRENT_SCORE_KEY = "currentScore";
        public const string CURRENT_SCORE_HEADER_KEY = "currentScoreHeader";
        public const string CONGRATULATIONS_KEY = "congratulations";
        public const string LOADING_KEY = "loading";
        public const string NEW_IMAGE_KEY = "newImage";
        public const string PLAY_BUTTON_KEY = "playButton";
        
        private readonly Dictionary<string, BaseUIModel> models = new Dictionary<string, BaseUIModel>();

        public void AddModel(BaseUIModel model, string key)
        {
            // First write wins: a second AddModel with the same key is silently ignored rather
            // than replacing the model.
            if(models.ContainsKey(key)) return;

            models.Add(key, model);
        }
        
        public void Clear()
        {
            models.Clear();   
        }
        
        public BaseUIModel GetModel(string id)
        {
            if (models.ContainsKey(id))
            {
                return models[id];
            }

            // A missing key logs a warning and gives null. A key stored with a null model also
            // gives null, but without the warning.
            Debug.LogWarning("UiSettingsStorage: GetModel, key isnt exist");
            return null;
        }
    }
}
