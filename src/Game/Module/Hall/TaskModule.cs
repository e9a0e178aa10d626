/*
 * Loads and shows the task panel and handles two server replies for it. TaskResult parses the task
 * list and tags each task with a display state. It stores all tasks in
 * GameDataManager.allTaskInfoDic and, if the panel exists, redraws it on the tab held in taskType.
 * ReceiveRewardResult copies the user's new gold, diamonds, level and experience into
 * GameDataManager after a claim, refreshes the hall panel, opens the reward panel and asks the
 * hall panel for task info again. Both handlers expect a JSON envelope in which code 0 means
 * success and data holds the payload; any other code is shown as a tip.
 */
using UnityEngine;
using Game.Core.Scene;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Canvas;
using LitJson;
using Game.Core.Event;
using Game.Core.Download;
using Game.Core.Const;
using Game.Module.Loading;
using System.Reflection;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Google.Protobuf;
using Game.Core.PopupMessage;

namespace Game.Module.Hall
{
    public class TaskModule : Singleton<TaskModule>, IProxy
    {
        public GameObject panel;
        /// <summary>
        /// Tab the panel is showing. TaskPanel writes it on every tab switch, so TaskResult can
        /// redraw the same tab after a refresh.
        /// </summary>
        public int taskType = 1;//1每日任务 2成就

        public void ProxyAddListener()
        {
        }

        public void Init()
        {

        }
        
        public void CreatePanel()
        {
            // Unity's overloaded bool test treats a destroyed panel as missing, so a destroyed
            // panel is loaded again instead of being reactivated.
            if (!panel)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Task/TaskPanel", go =>
                {
                    // ShowPanel takes panel by ref and assigns the created instance, which later
                    // calls test and reuse.
                    UICanvasManager.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal, false, false);
                }, false, true);
            }
            else
            {
                panel.SetActive(true);
            }
        }

        /// <summary>
        /// 领取金币延迟回调
        /// </summary>
        public void ReceiveRewardResult(string _result)
        {
            try
            {
                JsonParent json = JsonMapper.ToObject<JsonParent>(_result);
                if (json.code == 0)
                {
                    // data is turned back into JSON text and parsed a second time into the typed
                    // ReceiveObj.
                    ReceiveObj goldObj = JsonMapper.ToObject<ReceiveObj>(json.data.ToJson());

                    GameDataManager.Instance.Gold = goldObj.user_gold;
                    GameDataManager.Instance.Diamond = goldObj.user_diamonds;
                    GameDataManager.Instance.UserLevel = goldObj.user_level;
                    GameDataManager.Instance.NowExp = goldObj.now_exp;
                    GameDataManager.Instance.UpgradeExp = goldObj.upgrade_exp;
                    // The persona and weapon lists are re-fetched only when the reward included
                    // one, as counted by gain_persona and gain_weapon.
                    if (goldObj.gain_persona>0)
                    {
                        HallModule.Instance.GetPersonInfo();
                        LogFramework.LogController.Log(this, "领取任务奖励成功,有人物，更新人物信息", LogFramework.ColorType.Green);
                    }
                    if (goldObj.gain_weapon > 0)
                    {
                        HallModule.Instance.GetWeaponInfo();
                        LogFramework.LogController.Log(this, "领取任务奖励成功,,有武器，更新武器信息", LogFramework.ColorType.Green);
                    }
                    HallModule.Instance.panel.GetComponent<HallPanel>().SetValue();
                    LogFramework.LogController.Log(this, "领取任务奖励成功,大厅界面更新", LogFramework.ColorType.Green);

                    RewardModule.Instance.CreatePanel();
                    HallModule.Instance.panel.GetComponent<HallPanel>().GetTaskInfo();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(json.code+"", TipPosition.Middle);
                }
            }
            catch
            {
                // Any parse or null failure lands here, including a missing hall panel. The
                // loading overlay is released so it does not stay on screen.
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle);
                LoadingModule.Instance.CanDispear();
            }
        }
        /// <summary>
        /// 获取任务信息
        /// </summary>
        public void TaskResult(string _result)
        {
            try
            {
                JsonParent json = JsonMapper.ToObject<JsonParent>(_result);
                if (json.code == 0)
                {
                    usertasks playerUser = JsonMapper.ToObject<usertasks>(json.data.ToJson());

                    // The dictionary is rebuilt from scratch on every reply, so tasks absent from
                    // this reply disappear.
                    GameDataManager.Instance.allTaskInfoDic.Clear();
                    for (int i = 0; i < playerUser.user_tasks.Length; i++)
                    {
                        // task_type becomes a display state: 2 while unfinished, 3 once finished
                        // and received, 1 once finished and unclaimed. For example, finished_time
                        // 3 of All_time 5 gives 2, and 5 of 5 with is_received false gives 1.
                        if (playerUser.user_tasks[i].finished_time < playerUser.user_tasks[i].All_time)
                        {
                            playerUser.user_tasks[i].task_type = 2;
                        }
                        else if (playerUser.user_tasks[i].finished_time >= playerUser.user_tasks[i].All_time && playerUser.user_tasks[i].is_received)
                        {
                            playerUser.user_tasks[i].task_type = 3;
                        }
                        else if (playerUser.user_tasks[i].finished_time >= playerUser.user_tasks[i].All_time && !playerUser.user_tasks[i].is_received)
                        {
                            playerUser.user_tasks[i].task_type = 1;
                        }
                        // Add throws on a repeated id, which sends control to the catch block
                        // below.
                        GameDataManager.Instance.allTaskInfoDic.Add(playerUser.user_tasks[i].id, playerUser.user_tasks[i]);
                    }
                    LogFramework.LogController.Log(this, "获取任务信息", LogFramework.ColorType.Green);
                    if (panel)
                    {
                        panel.GetComponent<TaskPanel>().SetTaskList(taskType);
                    }
                    // Counts this reply toward HallModule's tally of loaded data.
                    HallModule.Instance.loadedDataCount += 1;
                    HallModule.Instance.panel.GetComponent<HallPanel>().SetTopInfo();
                }
                else
                {
                    PopupMessageManager.Instance.ShowTip(json.code+"", TipPosition.Middle);
                }
            }
            catch
            {
                // Any failure while reading the task list closes the loading overlay and sends the
                // user back to the login scene.
                LoadingModule.Instance.CanDispear();
                AppSceneManager.Instance.EnterScene(SceneType.LoginScene);
                PopupMessageManager.Instance.ShowTip("网络异常", TipPosition.Middle);
            }
        }
        /// <summary>
        /// Clears the cached reference, so the next CreatePanel loads the prefab again instead of
        /// reactivating a panel from an exited scene.
        /// </summary>
        private void OnSceneExit(EventParameters param)
        {
            panel = null;
        }
    }
}
