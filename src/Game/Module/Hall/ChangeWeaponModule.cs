/*
 * Holds the weapon-change panel instance and the slot being changed, and handles the server's
 * reply to a weapon change. CreatePanel loads the panel prefab when no instance is held and
 * reactivates it otherwise. ChangeWeaponResult is the callback that ChangeWeaponPanel passes to
 * its HTTP post.
 */
using LitJson;
using UnityEngine;
using Game.Core.Event;
using Game.Core.Canvas;
using Game.Core.PopupMessage;
using Game.Core.GameData;
using Game.Core.Resource;

namespace Game.Module.Hall
{
    //换武器武器
    public class ChangeWeaponModule : Singleton<ChangeWeaponModule>, IProxy
    {
        public GameObject panel;
        /// <summary>
        /// Slot to change, read by ChangeWeaponPanel.UseWeaponClick: 1 and 2 are sent as
        /// change_weapons_type, and any other value sends no type.
        /// </summary>
        public int weaponPos;
        public void ProxyAddListener()
        {
        }

        // 加载完成初始化
        public void Init() { }
        //创建界面
        public void CreatePanel()
        {
            if (panel == null)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/ChangeWerponPanel", (go =>
                {
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal, false, false);
                }), false, true);
            }
            else
            {
                panel.SetActive(true);
            }
        }
        //切换武器结果判断
        public void ChangeWeaponResult(string _result)
        {
            try
            {
                JsonParent result = JsonMapper.ToObject<JsonParent>(_result);
                // On success the panel clears its cells and calls HallModule.GetPersonInfo through
                // ClickObj, then hides itself; the cells are built again on the next OnEnable.
                if (result.code == 0)
                {
                    PopupMessageManager.Instance.ShowTip("切换武器成功", TipPosition.Middle, 0.5f);

                    //刷新界面数据
                    panel.GetComponent<ChangeWeaponPanel>().ClickObj();
                    panel.GetComponent<ChangeWeaponPanel>().BtnCloseBagClick();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[result.code], TipPosition.Middle, 0.5f);
                }
            }
            catch
            {
                // Any exception in the try block, from parsing or from the error code lookup, ends
                // with a generic network tip and a call to LoadingModule.CanDispear.
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle, 0.5f);
                Game.Module.Loading.LoadingModule.Instance.CanDispear();
            }
        }
        void OnSceneExit(EventParameters param)
        {
            // Dropping the reference makes the next CreatePanel load the prefab again.
            panel = null;
        }
    }
}
