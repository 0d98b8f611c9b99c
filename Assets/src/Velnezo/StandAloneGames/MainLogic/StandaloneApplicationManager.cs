/*
 * Picks the strategy object for the current app from the settings topic, once, when constructed.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    public class StandaloneApplicationManager
    {
        private IStandaloneStrategy app;
        
        public StandaloneApplicationManager()
        {
            CreateApp();
        }

        public IStandaloneStrategy App { get { return app; } }

        /// <summary>
        /// The GUI scene that goes with the main menu: World of Cats has its own, the others share StandaloneGUI.
        /// </summary>
        public string GuiScene { get { return app is WorldOfCatsApp ? "WOCGUI" : "StandaloneGUI"; } }

        private void CreateApp()
        {
            // Init runs first so the topic below can be read.
            GameModel.SettingsWrapper.Init();
            // There is no default case: an unknown topic leaves app null, so App returns null and
            // GuiScene returns "StandaloneGUI".
            switch (GameModel.SettingsWrapper.App.Topic)
            {
                case "sa:bike": app = new MathBikeApp(); break;
                case "sa:bubble-shooter": app = new BubbleShooterApp(); break;
                case "sa:race": app = new MathRace(); break;
                case "sa:space-shapes": app = new SpaceShapesApp(); break;
                case "sa:toy-store": app = new ToyStoreApp(); break;
                case "ks:world-of-cats": app = new WorldOfCatsApp(); break;
            }
        }
    }
}
