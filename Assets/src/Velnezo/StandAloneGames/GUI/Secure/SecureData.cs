/*
 * Callbacks a secure panel invokes on a right or wrong answer; both default to no-ops.
 */
using System;

namespace Velnezo.StandAloneGames.GUI.Secure
{
    public class SecureData
    {
        public Action OnSuccessAction = () => { };
        public Action OnFailedAction = () => { };
    }
}
