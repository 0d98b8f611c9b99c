/*
 * Builds the screen-element settings for one game. Each Get…Settings method writes eight models
 * into shared static fields, then FillStorage copies them into one static UiSettingsStorage under
 * its fixed keys, and the method returns that storage. The six text models and two image models
 * are built from literal positions, hex colour strings and sizes chosen per game. Every getter
 * returns the same storage instance, and AddModel keeps the first model stored under a key, so a
 * later getter only replaces entries once Clear has been called on that storage. Callers read the
 * models back through the key constants on UiSettingsStorage.
 */
using UnityEngine;

namespace Velnezo.StandAloneGames.Model
{
    public static class UiSettingsFactory
    {
        /// <summary>
        /// Scratch fields that each getter overwrites before FillStorage reads them; between calls
        /// they still hold the last game's models.
        /// </summary>
        private static BaseUIModel highScoreModel;
        private static BaseUIModel highScoreHeaderModel;
        private static BaseUIModel currentScoreModel;
        private static BaseUIModel currentScoreHeaderModel;
        private static BaseUIModel congratulationsModel;
        private static BaseUIModel loadingModel;
        private static BaseUIModel newTextModel;
        private static BaseUIModel playButtonModel;
	    
        /// <summary>
        /// The single storage that every getter fills and returns; being static, it is shared by
        /// all callers for the life of the app domain.
        /// </summary>
        private static readonly UiSettingsStorage uiSettingsStorage = new UiSettingsStorage();
        
        /// <summary>
        /// Places each header 100 units above its value: high score at y -260 with its header at
        /// -160, and current score at -60 with its header at 40. Congratulations sits highest at
        /// 280, and loading and the play button use z -1.
        /// </summary>
        public static UiSettingsStorage GetToyStoreSettings()
        {
            highScoreModel = new TextModel(new Vector3(0, -260, 0), "FFFFFFFF", 66, "5C2515FF", new Vector2(2,-2));
            highScoreHeaderModel = new TextModel(new Vector3(0, -160, 0), "5C2515FF", 36, "FFFFFFFF", new Vector2(0,0));
            currentScoreModel = new TextModel(new Vector3(0, -60, 0), "FFFFFFFF", 66, "5C2515FF", new Vector2(2,-2));
            currentScoreHeaderModel = new TextModel(new Vector3(0, 40, 0), "5C2515FF", 36, "FFFFFFFF", new Vector2(0,0));
            congratulationsModel = new TextModel(new Vector3(0, 280, 0), "FFFFFFFF", 42, "5C2515FF", new Vector2(2,-2));
            loadingModel = new TextModel(new Vector3(0, -385, -1), "FFFFFFFF", 65, "5C2515FF", new Vector2(0,0));
            newTextModel = new ImageModel(new Vector3(240, -215, 0), "FFFFFFFF");
            playButtonModel = new ImageModel(new Vector3(0, -530,-1), "FFFFFFFF");

            FillStorage();

            return uiSettingsStorage;
        }
        
        /// <summary>
        /// Uses the same vertical layout as the toy store; only the colours, the congratulations
        /// text (y 320, size 36) and the new image (215, -210) differ.
        /// </summary>
        public static UiSettingsStorage GetBubbleShooterSettings()
        {
            highScoreModel = new TextModel(new Vector3(0, -260, 0), "FFE00DFF", 66, "5C2515FF", new Vector2(2,-2));
            highScoreHeaderModel = new TextModel(new Vector3(0, -160, 0), "5C2515FF", 36, "FFFFFFFF", new Vector2(0,0));
            currentScoreModel = new TextModel(new Vector3(0, -60, 0), "FFE00DFF", 66, "5C2515FF", new Vector2(2,-2));
            currentScoreHeaderModel = new TextModel(new Vector3(0, 40, 0), "5C2515FF", 36, "FFFFFFFF", new Vector2(0,0));
            congratulationsModel = new TextModel(new Vector3(0, 320, 0), "733F35FF", 36, "5C2515FF", new Vector2(0,0));
            loadingModel = new TextModel(new Vector3(0, -385, -1), "1D3F8CFF", 65, "5C2515FF", new Vector2(0,0));
            newTextModel = new ImageModel(new Vector3(215, -210, 0), "FFFFFFFF");
            playButtonModel = new ImageModel(new Vector3(0, -530,-1), "FFFFFFFF");

            FillStorage();

            return uiSettingsStorage;
        }

        /// <summary>
        /// Shifts the whole score stack up by 125 units from the toy store layout, e.g. high score
        /// -260 + 125 = -135 and current-score header 40 + 125 = 165.
        /// </summary>
        public static UiSettingsStorage GetSpaceShapesSettings()
        {
            highScoreModel = new TextModel(new Vector3(0, -135, 0), "FFFFFFFF", 66, "3F5068FF", new Vector2(2,-2));
            highScoreHeaderModel = new TextModel(new Vector3(0, -35, 0), "3F5068FF", 36, "FFFFFFFF", new Vector2(0,0));
            currentScoreModel = new TextModel(new Vector3(0, 65, 0), "FFFFFFFF", 66, "3F5068FF", new Vector2(2,-2));
            currentScoreHeaderModel = new TextModel(new Vector3(0, 165, 0), "3F5068FF", 36, "FFFFFFFF", new Vector2(0,0));
            // Stored as a null value under CONGRATULATIONS_KEY, so GetModel finds the key and
            // returns null without logging a warning; readers must handle a null model here.
            congratulationsModel = null;
            loadingModel = new TextModel(new Vector3(0, -385, -1), "F0F032FF", 65, "FFFFFFFF", new Vector2(0,0));
            newTextModel = new ImageModel(new Vector3(205, -100, 0), "FFFFFFFF");
            playButtonModel = new ImageModel(new Vector3(0, -530,-1), "FFFFFFFF");
            
            FillStorage();
            
            return uiSettingsStorage;
        }
        
        /// <summary>
        /// Sits lower than the toy store layout: the stack runs from -290 up to -10, with the play
        /// button at -615 instead of -530.
        /// </summary>
        public static UiSettingsStorage GetBikeSettings()
        {
            highScoreModel = new TextModel(new Vector3(0, -290, 0), "FFFFFFFF", 66, "1e6d05", new Vector2(2,-2));
            highScoreHeaderModel = new TextModel(new Vector3(0, -195, 0), "227f00", 36, "FFFFFFFF", new Vector2(0,0));
            currentScoreModel = new TextModel(new Vector3(0, -105, 0), "FFFFFFFF", 66, "1E6D05FF", new Vector2(2,-2));
            currentScoreHeaderModel = new TextModel(new Vector3(0, -10, 0), "227F15FF", 36, "FFFFFFFF", new Vector2(0,0));
            congratulationsModel = new TextModel(new Vector3(0, 150, 0), "FFFFFFFF", 36, "5C2515FF", new Vector2(0,0));
            loadingModel = new TextModel(new Vector3(0, -385, -1), "FFFFFFFF", 65, "5C2515FF", new Vector2(0,0));
            newTextModel = new ImageModel(new Vector3(265, -235, 0), "FFFFFFFF");
            playButtonModel = new ImageModel(new Vector3(0, -615,-1), "FFFFFFFF");
            
            FillStorage();
            
            return uiSettingsStorage;
        }
        
        /// <summary>
        /// Uses exactly the same values as GetBikeSettings, so both games get identical element
        /// settings.
        /// </summary>
        public static UiSettingsStorage GetMathRaceSettings()
        {
            highScoreModel = new TextModel(new Vector3(0, -290, 0), "FFFFFFFF", 66, "1e6d05", new Vector2(2,-2));
            highScoreHeaderModel = new TextModel(new Vector3(0, -195, 0), "227f00", 36, "FFFFFFFF", new Vector2(0,0));
            currentScoreModel = new TextModel(new Vector3(0, -105, 0), "FFFFFFFF", 66, "1E6D05FF", new Vector2(2,-2));
            currentScoreHeaderModel = new TextModel(new Vector3(0, -10, 0), "227F15FF", 36, "FFFFFFFF", new Vector2(0,0));
            congratulationsModel = new TextModel(new Vector3(0, 150, 0), "FFFFFFFF", 36, "5C2515FF", new Vector2(0,0));
            loadingModel = new TextModel(new Vector3(0, -385, -1), "FFFFFFFF", 65, "5C2515FF", new Vector2(0,0));
            newTextModel = new ImageModel(new Vector3(265, -235, 0), "FFFFFFFF");
            playButtonModel = new ImageModel(new Vector3(0, -615,-1), "FFFFFFFF");
            
            FillStorage();
            
            return uiSettingsStorage;
        }

        /// <summary>
        /// Adds all eight fields under the storage key constants in a fixed order. A null field is
        /// stored as is, and a key that is already present keeps its earlier model because AddModel
        /// skips it.
        /// </summary>
        private static void FillStorage()
        {
            uiSettingsStorage.AddModel(highScoreModel, UiSettingsStorage.HIGH_SCORE_KEY);
            uiSettingsStorage.AddModel(highScoreHeaderModel, UiSettingsStorage.HIGH_SCORE_HEADER_KEY);
            uiSettingsStorage.AddModel(currentScoreModel, UiSettingsStorage.CURRENT_SCORE_KEY);
            uiSettingsStorage.AddModel(currentScoreHeaderModel, UiSettingsStorage.CURRENT_SCORE_HEADER_KEY);
            uiSettingsStorage.AddModel(congratulationsModel, UiSettingsStorage.CONGRATULATIONS_KEY);
            uiSettingsStorage.AddModel(loadingModel, UiSettingsStorage.LOADING_KEY);
            uiSettingsStorage.AddModel(newTextModel, UiSettingsStorage.NEW_IMAGE_KEY);
            uiSettingsStorage.AddModel(playButtonModel, UiSettingsStorage.PLAY_BUTTON_KEY);
        }
    }
}
