/*
 * Turns a SetPause call into the Paused event; the event starts with an empty handler, so raising
 * it with no subscribers does nothing.
 */
using System;

namespace Velnezo.StandAloneGames.MainLogic
{
    public class StandaloneActionHandler : IStandaloneHandler
    {
        public event Action Paused = () => {};

        public void SetPause()
        {
            Paused.InvokeSelf();
        }
    }
}
