/*
 * Singleton proxy whose only state is a panel reference, which OnSceneExit clears;
 * ProxyAddListener and Init are empty.
 */
using Google.Protobuf;
using LogFramework;
using welvabex;
using Game.Core.Canvas;
using Game.Core.Download;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.Core.Const;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Module.Hall{
    public class BagModule : Singleton<BagModule>,IProxy{
        private GameObject panel;
        public void ProxyAddListener()
        {
        }

        public void Init()
        {
            
        }

        private void OnSceneExit(EventParameters param)
        {
            panel = null;
        }
    }
}
