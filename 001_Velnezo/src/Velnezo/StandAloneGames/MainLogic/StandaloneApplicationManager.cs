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

        private void CreateApp()
        {
        }
    }
}
