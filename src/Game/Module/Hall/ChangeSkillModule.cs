/*
 * Holds the skill-change panel instance and handles the server's reply to a skill change.
 * CreatePanel loads the ChangeSkillPanel prefab when no instance is held and only reactivates it
 * otherwise. ChangeSkillResult is the callback ChangeSkillPanel passes to its HTTP post, and on
 * success it reads the chosen skill back from that panel.
 */
using LitJson;
using LogFramework;
using UnityEngine;
using Game.Core.Event;
using Game.Core.Canvas;
using Game.Core.PopupMessage;
using Game.Core.GameData;
using Game.Core.Resource;

namespace Game.Module.Hall
{
    //换技能
    public class ChangeSkillModule : Singleton<ChangeSkillModule>, IProxy
    {
        public GameObject panel;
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
                // panel is passed by ref so ShowPanel can store the created instance in this
                // field.
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Hall/ChangeSkillPanel", (go =>
                {
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal, false, false);
                }), false, true);
            }
            else
            {
                panel.SetActive(true);
            }
        }
        //换技能结果判断
        public void ChangeSkillResult(string _result)
        {
            try
            {
                JsonParent result = JsonMapper.ToObject<JsonParent>(_result);
                // A code of 0 is success; anything else is shown using the message stored for that
                // code in errorCodeDic.
                if (result.code == 0)
                {
                    PopupMessageManager.Instance.ShowTip("切换技能成功", TipPosition.Middle, 0.5f);
                    //刷新界面数据
                    GameDataManager.Instance.SkillId = panel.GetComponent<ChangeSkillPanel>().currentSkillId;
                    LogController.Log(this, "切换技能结果 " + GameDataManager.Instance.SkillId);
                    HallModule.Instance.panel.GetComponent<HallPanel>().SetCurrentSkillInfo();
                    panel.GetComponent<ChangeSkillPanel>().BtnCloseClick();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(GameDataManager.Instance.errorCodeDic[result.code], TipPosition.Middle, 0.5f);
                }
            }
            catch
            {
                // Any exception in the try block, from parsing the reply or from the lookups and
                // panel calls, ends here with a generic network tip and a call to
                // LoadingModule.CanDispear.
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
