/*
 * Task list window with two tabs, daily tasks and achievements. Each time it is enabled it resets
 * to the daily tab. Switching tabs swaps the two tab sprites, rebuilds the list through
 * SetTaskList and records the tab in TaskModule.taskType, so TaskModule.TaskResult can redraw the
 * same tab. SetTaskList reads GameDataManager.allTaskInfoDic for the red dots and GetDayTask or
 * GetAchievementTask for the rows. It builds one row per task, showing a progress bar, a claim
 * button or a claimed mark, plus one icon per non-zero reward. Clicking claim posts the task id to
 * the server and hands the reply to TaskModule.ReceiveRewardResult.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Resource;
using Game.Core.Download;
using Game.Core.Const;
using Game.Core.GameData;

namespace Game.Module.Hall
{
public class TaskPanel : MonoBehaviour, IPanel
{
    public Button btnCloseTask;
    public Button btnTaskDay;
    public Button btnTaskAchievement;
    public Transform taskGrids;
    public GameObject taskItem;
    public GameObject imgDayRed;
    public GameObject imgAchievementRed;
    public GameObject rewardItem;
    /// <summary>
    /// Sprites loaded once in Awake: receive and receiveEnd for a row's claim button, kuang and
    /// kuang1 for the selected and the unselected tab.
    /// </summary>
    Sprite receive;
    Sprite receiveEnd;
    Sprite kuang;
    Sprite kuang1;
    public bool isHaveTaskPanel;

    /// <summary>
    /// Empty IPanel members; the window is hidden by deactivating its GameObject in
    /// BtnCloseTaskClick.
    /// </summary>
    public void HidePanel(bool destroy = true)
    {

    }
    public void ShowPanel()
    {

    }

    /// <summary>
    /// Awake runs before the first OnEnable, so the tab sprites are loaded by the time OnEnable
    /// assigns them.
    /// </summary>
    private void Awake()
    {
        isHaveTaskPanel = true;
        receive = Resources.Load("Prefabs/UI/Icon/Receive_button", typeof(Sprite)) as Sprite;
        receiveEnd = Resources.Load("Prefabs/UI/Icon/receiveEnd", typeof(Sprite)) as Sprite;
        kuang = Resources.Load("Prefabs/UI/Icon/kuang", typeof(Sprite)) as Sprite;
        kuang1 = Resources.Load("Prefabs/UI/Icon/kuang1", typeof(Sprite)) as Sprite;
    }

    private void OnEnable()
    {
        // Every time the panel is shown, the daily tab is selected and drawn, whatever tab was
        // open before.
        btnTaskDay.GetComponent<Image>().overrideSprite = kuang;
        btnTaskAchievement.GetComponent<Image>().overrideSprite = kuang1;
        SetTaskList(1);/// 默认显示每日任务
        Singleton<TaskModule>.Instance.taskType = 1;
    }
    /// <summary>
    /// 设置任务列表
    /// </summary>
    /// <param name="taskId">1每日任务 2成就</param>
    public void SetTaskList(int taskId)
    {
        // Both red dots are cleared and then recomputed from all tasks, not only the shown tab. A
        // claimable achievement therefore still lights its dot while the daily tab is open; type 1
        // lights the daily dot and type 2 the achievement dot.
        imgDayRed.SetActive(false);
        imgAchievementRed.SetActive(false);
        foreach (var itemId in GameDataManager.Instance.allTaskInfoDic)
        {
            if (itemId.Value.finished_time >= itemId.Value.All_time)
            {
                if (!itemId.Value.is_received)
                {
                    if (itemId.Value.type == 1)
                    {
                        imgDayRed.SetActive(true);
                    }
                    else if (itemId.Value.type == 2)
                    {
                        imgAchievementRed.SetActive(true);
                    }
                }
            }
        }
        // Old rows are destroyed before new ones are built. Destroy takes effect at the end of the
        // frame, so the old children are still under taskGrids while the new rows are added.
        if (taskGrids.childCount > 0)
        {
            foreach (Transform item in taskGrids)
            {
                Destroy(item.gameObject);
            }
        }
        // Any taskId other than 1 or 2 leaves the grid empty after the clear above.
        if (taskId == 1)
        {
            foreach (var kvp in GameDataManager.Instance.GetDayTask())
            {
                // The row prefab is read by child index: 0 is the name, 1 leads to the reward
                // container at path 1/0/0/0, 3 is the progress bar (fill image at 0, label at 1)
                // and 4 is the claim button.
                GameObject taskIteam = GameObject.Instantiate(taskItem, taskGrids);
                taskIteam.transform.GetChild(0).GetComponent<Text>().text = kvp.Value.name;
                if (kvp.Value.finished_time >= kvp.Value.All_time)
                {
                    // A claimed row shows receiveEnd and loses its Button component, so it can no
                    // longer be clicked.
                    if (kvp.Value.is_received)
                    {
                        taskIteam.transform.GetChild(3).gameObject.SetActive(false);
                        taskIteam.transform.GetChild(4).GetComponent<Image>().overrideSprite = receiveEnd;
                        Destroy(taskIteam.transform.GetChild(4).GetComponent<Button>());
                        taskIteam.transform.GetChild(4).gameObject.SetActive(true);
                    }
                    else
                    {
                        // Repeats the dot setting from the first loop for a claimable daily task.
                        imgDayRed.SetActive(true);
                        taskIteam.transform.GetChild(3).gameObject.SetActive(false);
                        taskIteam.transform.GetChild(4).GetComponent<Image>().overrideSprite = receive;
                        // Each foreach iteration has its own kvp, so every button claims the task
                        // id of its own row.
                        taskIteam.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            ReceiveRewardClick(kvp.Key);
                        });
                        taskIteam.transform.GetChild(4).gameObject.SetActive(true);
                    }
                }
                else//未完成
                {
                    taskIteam.transform.GetChild(3).gameObject.SetActive(true);
                    // The float cast avoids integer division. For example, 3 of 5 gives fillAmount
                    // 0.6 and the label 3/5, where int division would give 0. This branch runs
                    // only when finished_time is below All_time.
                    taskIteam.transform.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = (float)kvp.Value.finished_time / kvp.Value.All_time;
                    taskIteam.transform.GetChild(3).GetChild(1).GetComponent<Text>().text = kvp.Value.finished_time + "/" + kvp.Value.All_time;
                    taskIteam.transform.GetChild(4).gameObject.SetActive(false);
                }
                // One reward icon is added per non-zero reward, in the order gold, diamonds,
                // experience, persona, weapon, all under the same container.
                if (kvp.Value.reward_gold > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Gold");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_gold.ToString();
                }
                if (kvp.Value.reward_diamonds > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Diamond");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_diamonds.ToString();
                }
                if (kvp.Value.reward_exp > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Exp");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_exp.ToString();
                }
                // Persona and weapon rewards are ids looked up in personasDic and weaponsDic for
                // their icon file; an id absent from the dictionary throws KeyNotFoundException.
                // Their count is always shown as 1.
                if (kvp.Value.reward_persona > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.personasDic[kvp.Value.reward_persona].persona_file);
                    it1.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
                if (kvp.Value.reward_weapon > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.weaponsDic[kvp.Value.reward_weapon].weapon_file);
                    it1.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
            }
        }
        else if (taskId == 2)
        {
            // Same row building as the daily branch, over the achievement tasks, lighting the
            // achievement dot instead.
            foreach (var kvp in GameDataManager.Instance.GetAchievementTask())
            {
                GameObject taskIteam = GameObject.Instantiate(taskItem, taskGrids);
                taskIteam.transform.GetChild(0).GetComponent<Text>().text = kvp.Value.name;
                if (kvp.Value.finished_time >= kvp.Value.All_time)
                {
                    if (kvp.Value.is_received)
                    {
                        taskIteam.transform.GetChild(3).gameObject.SetActive(false);
                        taskIteam.transform.GetChild(4).GetComponent<Image>().overrideSprite = receiveEnd;
                        Destroy(taskIteam.transform.GetChild(4).GetComponent<Button>());
                        taskIteam.transform.GetChild(4).gameObject.SetActive(true);
                    }
                    else
                    {
                        imgAchievementRed.SetActive(true);
                        taskIteam.transform.GetChild(3).gameObject.SetActive(false);
                        taskIteam.transform.GetChild(4).GetComponent<Image>().overrideSprite = receive;
                        taskIteam.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            ReceiveRewardClick(kvp.Key);
                        });
                        taskIteam.transform.GetChild(4).gameObject.SetActive(true);
                    }
                }
                else//未完成
                {
                    taskIteam.transform.GetChild(3).gameObject.SetActive(true);
                    taskIteam.transform.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = (float)kvp.Value.finished_time / kvp.Value.All_time;
                    taskIteam.transform.GetChild(3).GetChild(1).GetComponent<Text>().text = kvp.Value.finished_time + "/" + kvp.Value.All_time;
                    taskIteam.transform.GetChild(4).gameObject.SetActive(false);
                }
                if (kvp.Value.reward_gold > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Gold");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_gold.ToString();
                }
                if (kvp.Value.reward_diamonds > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Diamond");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_diamonds.ToString();
                }
                if (kvp.Value.reward_exp > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Exp");
                    it1.transform.GetChild(1).GetComponent<Text>().text = kvp.Value.reward_exp.ToString();
                }
                if (kvp.Value.reward_persona > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.personasDic[kvp.Value.reward_persona].persona_file);
                    it1.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
                if (kvp.Value.reward_weapon > 0)
                {
                    GameObject it1 = GameObject.Instantiate(rewardItem, taskIteam.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0));
                    it1.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.weaponsDic[kvp.Value.reward_weapon].weapon_file);
                    it1.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
            }
        }
    }

    /// <summary>
    /// Written by the load callback in GetRewardImg, which returns this field's value after the
    /// load call.
    /// </summary>
    private Sprite SpriteItem;
    /// <summary>
    /// Builds the icon path under Prefabs/UI/Icon/HeadIcon; for example, "Gold" becomes
    /// Prefabs/UI/Icon/HeadIcon/Gold.
    /// </summary>
    private Sprite GetRewardImg(string path)
    {
        ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), go =>
        {
            SpriteItem = go;
        }, false, true);
        return SpriteItem;
    }

    private void ReceiveRewardClick(int taskId)
    {
        // RewardModule's type and id are set before the request, so they are already in place when
        // ReceiveRewardResult opens the reward panel.
        RewardModule.Instance.type = RewardType.task;
        RewardModule.Instance.id = taskId;
        // user_id and task_id are sent as strings in a form post, and the reply goes to
        // TaskModule.ReceiveRewardResult.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user_id", GameDataManager.Instance.UserId + "");
        param.Add("task_id", taskId + "");
        MonoSingleton<DownloadManager>.Instance.HttpPost(AppConst.OfficalServerIP + AppConst.Url_receiveTaskReward, param, Singleton<TaskModule>.Instance.ReceiveRewardResult);
    }

    void Start()
    {
        // Tab and close listeners are added once here, while row listeners are attached per row in
        // SetTaskList.
        btnCloseTask.onClick.AddListener(BtnCloseTaskClick);
        btnTaskDay.onClick.AddListener(BtnTaskDayClick);
        btnTaskAchievement.onClick.AddListener(BtnTaskAchievementClick);
    }

    #region BtnEvent
    void BtnTaskDayClick()
    {

        // The selected tab gets kuang and the other gets kuang1; the achievement handler below
        // mirrors this.
        btnTaskDay.GetComponent<Image>().overrideSprite = kuang;
        btnTaskAchievement.GetComponent<Image>().overrideSprite = kuang1;
        SetTaskList(1);
        Singleton<TaskModule>.Instance.taskType = 1;
    }
    void BtnTaskAchievementClick()
    {
        btnTaskDay.GetComponent<Image>().overrideSprite = kuang1;
        btnTaskAchievement.GetComponent<Image>().overrideSprite = kuang;
        SetTaskList(2);
        // Recording the tab lets a later refresh in TaskModule.TaskResult redraw this tab instead
        // of the daily one.
        Singleton<TaskModule>.Instance.taskType = 2;
    }
    void BtnCloseTaskClick()
    {
        // Only deactivates the window; the rows stay until the next OnEnable rebuilds them.
        gameObject.SetActive(false);
    }
    void CloseServerRepair()
    {

    }
    #endregion

    public void DebugTest()
    {
        LogFramework.LogController.Log(this, "测试日志");
    }
}
}
