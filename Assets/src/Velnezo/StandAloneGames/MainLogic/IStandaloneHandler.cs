/*
 * A game handler with a SetPause call and a Paused event.
 */
using System;

namespace Velnezo.StandAloneGames.MainLogic
{
    public interface IStandaloneHandler
    {
		event Action Paused;
		
        void SetPause();
    }
}
