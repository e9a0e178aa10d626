/*
 * Handles the server reply to saving the user's settings. On code 0 it shows a success tip and
 * refreshes the hall info through SetPanel. It then applies the change on HallPanel and hides the
 * settings panel. A non-zero code shows the text from errorCodeDic. Any exception, such as bad
 * JSON, an unknown code or a missing panel, shows a network tip and lets the loading screen close.
 */
using Game.Core.Canvas;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Module.Loading;
using UnityEngine;

namespace Game.Module.Hall
{
    public class SetModule : Singleton<SetModule>, IProxy
    {
        private GameObject panel;

        public void ProxyAddListener()
        {
        }

        public void Init()
        {
        }


        /// <summary>
        /// 请求用户设置结果
        /// </summary>
        /// <param name="_result">结果信息</param>
        public void SetSureResult(string _result)
        {
            try
            {
                JsonParent jsonP = LitJson.JsonMapper.ToObject<JsonParent>(_result);
                if (jsonP.code == 0)
                {
                    PopupMessageManager.Instance.ShowTip("设置成功", TipPosition.Middle, 0.5f);

                    // This relies on HallModule's setPanel and panel both existing. A null one
                    // throws into the catch, where it is reported as a network error.
                    Singleton<HallModule>.Instance.setPanel.GetComponent<SetPanel>().SetHallPanelInfo();
                    LogFramework.LogController.Log(this, "设置成功");

                    Singleton<HallModule>.Instance.panel.GetComponent<HallPanel>().SetPanelSure();
                    // The settings panel is hidden only after both refresh calls, so a failure in
                    // either one leaves it open.
                    Singleton<HallModule>.Instance.setPanel.gameObject.SetActive(false);
                }
                else
                {
                    // A code that has no entry in errorCodeDic throws and ends in the catch's
                    // network tip.
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[jsonP.code], TipPosition.Middle, 0.5f);
                }
            }
            catch
            {
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle, 0.5f);
                LoadingModule.Instance.CanDispear();
            }
        }

        /// <summary>
        /// Dropping the reference ties the panel's lifetime to the scene.
        /// </summary>
        private void OnSceneExit(EventParameters param)
        {
            panel = null;
        }

    }
}
