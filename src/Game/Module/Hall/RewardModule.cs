/*
 * Holds the description of the reward to display and opens the reward panel. Callers set type, id,
 * wuPinType and isDiamond before CreatePanel, because RewardPanel reads these fields whenever it
 * is enabled. CreatePanel loads the prefab once on the dialog layer and later reactivates the kept
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Resource;
using Game.Core.Event;
using Game.Core.Canvas;
using Game.Core.Download;
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.PopupMessage;

namespace Game.Module.Hall
{
    public class RewardModule : Singleton<RewardModule>, IProxy
    {
        private GameObject panel;
        /// <summary>
        /// Used only when type is store; it selects which table id is looked up in.
        /// </summary>
        public WuPinType wuPinType; 
        /// <summary>
        /// The meaning depends on type. It is the sign-in entry, the key into allTaskInfoDic, or
        /// the item key in a store table.
        /// </summary>
        public int id;
        /// <summary>
        /// Read only for the sign-in entry with id 6, where it chooses diamonds over persona and
        /// weapon rewards.
        /// </summary>
        public bool isDiamond;
        public RewardType type;

        public void ProxyAddListener()
        {
        }

        public void Init()
        {
        }

        public void CreatePanel()
        {
            if (!panel)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/RewardPanel", (GameObject go) =>
                {
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.DialogLayer, UICanvasManager.PanelMode.Normal, false, false);
                });
            }
            else
            {
                panel.SetActive(true);
            }
        }
     
        /// <summary>
        /// Clearing the reference makes the next CreatePanel load a new prefab.
        /// </summary>
        private void OnSceneExit(EventParameters param)
        {
            panel = null;
        }
    }
}
