/*
 * Singleton that builds a BreakLineProxy in its constructor. ProxyAddListener forwards to the
 * proxy's ListenerAdd, Init only writes a log line, and PostReconnectInfo sends the app to the
 * hall scene through AppSceneManager.
 */
using Game.Core.Event;
using Game.Core.Net;
using Game.Core.Scene;
using LogFramework;
using UnityEngine;

namespace Game.Core.BreakLine
{
    public class BreakLineManager : Singleton<BreakLineManager>
    {
        private BreakLineProxy proxy;
        private GameObject panel;

        public BreakLineManager()
        {
            proxy = new BreakLineProxy();
        }

        public void Init()
        {
            LogController.Log(this, "[BreakLineManager] Init");
        }

        public void ProxyAddListener()
        {
            proxy.ListenerAdd();
        }
        
        public void PostReconnectInfo()
        {
            AppSceneManager.Instance.EnterScene(SceneType.HallScene);
        }

    }
}
