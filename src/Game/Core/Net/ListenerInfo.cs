/*
 * Pairs a command id with the MessageListener that handles it, both set once in the constructor.
 */
namespace Game.Core.Net
{
    using UnityEngine;
	using System.Security.Cryptography;

    public class ListenerInfo
    {
        public ushort CmdId;
        public MessageListener Listener;
        public ListenerInfo(ushort cmdId, MessageListener listener)
        {
            this.CmdId = cmdId;
            this.Listener = listener;
        }
    }
}
