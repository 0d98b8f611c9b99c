/*
 * Process-wide holder of one content controller, one application manager and one mediator storage,
 * all created with the static instance.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    public class StandaloneMainStorage
    {
        private readonly StandaloneContentController contentController = new StandaloneContentController();
        private readonly StandaloneApplicationManager applicationManager = new StandaloneApplicationManager();
        private readonly StandaloneMediatorStorage menuLevelMediator = new StandaloneMediatorStorage();

        public StandaloneMainStorage()
        {
        }

        /// <summary>
        /// Building the instance builds the application manager, whose constructor initializes
        /// settings and picks the app, so the first touch of Instance does that work.
        /// </summary>
        private static readonly StandaloneMainStorage instance = new StandaloneMainStorage();
        public static StandaloneMainStorage Instance { get { return instance; } }

        public StandaloneContentController ContentController { get { return contentController; } }
        public StandaloneApplicationManager ApplicationManager { get { return applicationManager; } }
        public StandaloneMediatorStorage MenuLevelMediator { get { return menuLevelMediator; } }
    }
}
