/*
 * BreakLineProxy is created by BreakLineManager, which calls ListenerAdd through ProxyAddListener.
 * Its two private handlers each take a command id and a GameResponse.
 */
using Game.Core.Event;
using Game.Core.Net;
using LogFramework;
using UnityEngine;

namespace Game.Core.BreakLine
{
    public class BreakLineProxy
    {

        public BreakLineProxy()
        {

        }

        public void ListenerAdd()
        {

        }

        private void OnUserOnOfflineBC(ushort cmdID, GameResponse resp)
        {

        }

        private void OnKickedOutBC(ushort cmdID, GameResponse resp)
        {
        }
    }
}
