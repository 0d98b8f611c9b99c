/*
 * Creates one input mediator, one output mediator, one tutorial manager and one action handler
 * when constructed, and exposes them through read-only properties. Every read therefore returns
 * the same instance for the storage's lifetime.
 */
namespace Velnezo.StandAloneGames.MainLogic
{
    public class StandaloneMediatorStorage
    {
        private readonly IInputMediator inputMediator = new InputMediator();
        private readonly IOutputMediator outputMediator = new OutputMediator();
        /// <summary>
        /// Constructing the tutorial manager here reads its PlayerPrefs setting at the moment this
        /// storage is created.
        /// </summary>
        private readonly IStandaloneTutorial tutorial = new StandaloneTutorialManager();
        private readonly IStandaloneHandler actionHandler = new StandaloneActionHandler();

        public IInputMediator InputData
        {
            get { return inputMediator; }
        }

        public IOutputMediator OutputData
        {
            get { return outputMediator; }
        }

        public IStandaloneTutorial Tutorial
        {
            get { return tutorial; }
        }

        public IStandaloneHandler ActionHandler
        {
            get { return actionHandler; }
        }
    }
}
