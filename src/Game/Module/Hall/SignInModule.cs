/*
 * Handles the server reply to the sign-in request that SignInPanel posts. On code 0 it copies the
 * new currency, level, experience and streak into GameDataManager and clears canSignIn. It then
 * refreshes the hall's top bar, hides the sign-in panel and opens the reward panel. Any other code
 * shows its mapped error text, and any exception shows a network-error tip.
 */
using UnityEngine;
using Game.Core.Resource;
using Game.Core.Canvas;
using welvabex;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using LogFramework;
using Game.Core.Download;
using Game.Core.Event;
using Game.Core.Const;
using Game.Module.Loading;

namespace Game.Module.Hall
{
    public class SignInModule : Singleton<SignInModule>, IProxy
    {
        GameObject panel;

        public void ProxyAddListener()
        {
        }

        public void Init()
        {

        }

        public void SignInResult(string _result)
        {
            try
            {
                JsonParent jp = LitJson.JsonMapper.ToObject<JsonParent>(_result);
                // The data is deserialized before the code is checked, so if parsing it throws,
                // even on an error reply, the catch shows the network tip instead of the mapped
                // error.
                SignResultInfo resultInfo = LitJson.JsonMapper.ToObject<SignResultInfo>(jp.data.ToJson());
                if (jp.code == 0)
                {
                    GameDataManager.Instance.Gold = resultInfo.user_gold;
                    GameDataManager.Instance.Diamond = resultInfo.user_diamonds;
                    GameDataManager.Instance.UserLevel = resultInfo.user_level;
                    GameDataManager.Instance.NowExp = resultInfo.now_exp;
                    GameDataManager.Instance.UpgradeExp = resultInfo.upgrade_exp;
                    GameDataManager.Instance.consecutiveNum = resultInfo.consecutive_num;

                    // SignInPanel.SetSignInfo reads this flag to decide whether the next day is
                    // claimable, so clearing it stops a second claim from being offered.
                    GameDataManager.Instance.canSignIn = false;

                    LogController.Log(this, "签到成功", ColorType.Yellow);

                    HallModule.Instance.panel.GetComponent<HallPanel>().SetTopInfo();
                    HallModule.signInPanel.gameObject.SetActive(false);
                    LogController.Log(this, "大厅界面更新", ColorType.Yellow);
                    RewardModule.Instance.CreatePanel();
                }
                else//提示错误
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jp.code], TipPosition.Middle);
                }
            }
            catch
            {
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle);
                // The failure path also calls LoadingModule.Instance.CanDispear, as StoreModule
                // does on failure.
                LoadingModule.Instance.CanDispear();
            }
        }

        void OnSceneExit(EventParameters param)
        {
            panel = null;
        }

    }
}
