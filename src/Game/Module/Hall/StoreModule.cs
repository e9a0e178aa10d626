/*
 * Opens the store panel and handles the server reply to a purchase. CreatePanel loads the panel
 * prefab only while no panel is held, and otherwise reactivates the held one; OnSceneExit drops
 * the reference so the next call loads again. On code 0, BuyStoreResult writes the new gold and
 * diamonds to both the hall's labels and GameDataManager. It then opens the reward panel and calls
 * HallModule's GetPersonInfo, GetWeaponInfo and GetSkillInfo.
 */
using UnityEngine;
using Game.Core.Resource;
using Game.Core.Canvas;
using welvabex;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using LogFramework;
using Game.Module.Loading;
using Game.Core.Event;
using Game.Core.Const;

namespace Game.Module.Hall
{
   public class StoreModule : Singleton<StoreModule>,IProxy
    {
        public GameObject panel;

        public void ProxyAddListener()
        {
        }

        public void Init()
        {

        }
        public void CreatePanel()
        {
            if (panel == null)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Store/StorePanel", (go) =>
                {
                    // panel is passed by ref, which lets ShowPanel fill this field; while it stays
                    // null, each call loads the prefab again.
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer);
                }, false, true);
            }
            else
            {
                panel.SetActive(true);
            }
        }

        public void BuyStoreResult(string _result)
        {
            try
            {
                JsonParent jp = LitJson.JsonMapper.ToObject<JsonParent>(_result);
                if (jp.code == 0)
                {
                    // Unlike the sign-in reply, the data is parsed only after code 0 is confirmed.
                    BuyResultObj buyObj = LitJson.JsonMapper.ToObject<BuyResultObj>(jp.data.ToJson());
                    HallModule.Instance.panel.GetComponent<HallPanel>().txtGold.text = buyObj.user_gold.ToString();
                    HallModule.Instance.panel.GetComponent<HallPanel>().txtDiamond.text = buyObj.user_diamonds.ToString();
                    GameDataManager.Instance.Gold = buyObj.user_gold;
                    GameDataManager.Instance.Diamond = buyObj.user_diamonds;
                    LogController.Log(this, "购买成功", ColorType.Yellow);

                    RewardModule.Instance.CreatePanel();
                    HallModule.Instance.GetPersonInfo();
                    HallModule.Instance.GetWeaponInfo();
                    HallModule.Instance.GetSkillInfo();
                }
                else//提示错误
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code], TipPosition.Middle);
                }
            }
            catch
            {
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle);
                LoadingModule.Instance.CanDispear();
            }
        }

        void OnSceneExit(EventParameters param)
        {
            panel = null;
        }
    }
}
