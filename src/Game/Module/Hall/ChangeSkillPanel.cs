/*
 * Lists the player's owned skills as selectable cells and sends the chosen one to the server. Each
 * time the panel is enabled, SetItemSkillInfo destroys the old cells, builds one cell per owned
 * skill, preselects the first and stores its id in currentSkillId. Clicking a cell moves the
 * highlight and updates currentSkillId. The change button posts currentSkillId, and
 * ChangeSkillModule.ChangeSkillResult reads currentSkillId from this panel again when the reply
 * arrives.
 */
using System.Collections.Generic;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Download;
using Game.Core.Const;

namespace Game.Module.Hall
{
    //换技能界面
    public class ChangeSkillPanel : MonoBehaviour, IPanel
    {
        //ItemGGridsParent
        public Transform SkillGrids;
        //关闭按钮
        public Button btnClose;
        //替换技能按钮
        public Button btnChangeSkill;
        //替换技能Item格子
        public GameObject ChangeSkillItem;
        //当前选中的技能Id
        public int currentSkillId;

        Sprite skillImg;
        public void HidePanel(bool destroy = true)
        {
        }

        public void ShowPanel()
        {
        }
        void Awake()
        {
        }
        void OnEnable()
        {
            SetItemSkillInfo();
        }
        //初始化
        void Start()
        {
            //替换
            btnChangeSkill.onClick.AddListener(() =>
            {
                // Passes the current selection; BtnChangeSkillClick also reads currentSkillId
                // itself when it builds the request.
                BtnChangeSkillClick(currentSkillId);
            });
            //关闭
            btnClose.onClick.AddListener(BtnCloseClick);
        }

        Sprite GetSkillImg(string path)
        {
            // The file name gets a 2 appended, so a skill_file of Fire loads
            // Prefabs/UI/Icon/HeadIcon/Fire2; the sprite returned is the new one only if the
            // callback has run before the return.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}2", path), go =>
            {
                skillImg = go;
            }, false, true);
            return skillImg;
        }
        //设置技能内容
        public void SetItemSkillInfo()
        {
            //清空技能
            for (int i = 0; i < SkillGrids.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount does not shrink
                // inside this loop.
                Destroy(SkillGrids.GetChild(i).gameObject);
            }
            int currentindex = 0;
            foreach (var itemDic in GameDataManager.Instance.GetOwenSkillDic())
            {
                // currentindex counts from 1, so only the first enumerated skill starts
                // highlighted; with no owned skills nothing is built and currentSkillId keeps its
                // previous value.
                currentindex++;
                GameObject changeSkillItem = Instantiate(ChangeSkillItem, SkillGrids);
                //是否被选中
                if (currentindex == 1)
                {
                    changeSkillItem.transform.GetChild(1).gameObject.SetActive(true);
                    currentSkillId = itemDic.Value.skill_id;
                }
                else
                {
                    changeSkillItem.transform.GetChild(1).gameObject.SetActive(false);
                }
                //图标
                changeSkillItem.transform.GetChild(0).GetComponent<Image>().sprite = GetSkillImg(itemDic.Value.skill_file);
                //技能名称
                changeSkillItem.transform.GetChild(2).GetComponent<Text>().text = itemDic.Value.skill_name;
                // The tip component on the cell receives the skill id.
                changeSkillItem.GetComponent<WeaponTipsCol>().bagId = itemDic.Value.skill_id;
                //Change选中事件
                changeSkillItem.GetComponent<Button>().onClick.AddListener(() =>
                {
                    //Toggle YES
                    currentSkillId = itemDic.Value.skill_id;
                    // Child 1 of each cell is its highlight; clearing it on every cell before
                    // enabling the clicked one leaves a single highlight.
                    foreach (Transform item in SkillGrids)
                    {
                        item.GetChild(1).gameObject.SetActive(false);
                    }
                    changeSkillItem.transform.GetChild(1).gameObject.SetActive(true);
                });
            }
        }
        //替换技能按钮
        void BtnChangeSkillClick(int skillId)
        {
            // Ids are turned into strings by concatenating string.Empty; the reply is passed to
            // ChangeSkillModule.ChangeSkillResult.
            Dictionary<string, string> param = new Dictionary<string, string>();
            //Uid
            param.Add("user_id", GameDataManager.Instance.UserId + string.Empty);
            //技能Id
            param.Add("skill_id", currentSkillId + string.Empty);
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.Url_ChangeSkill), param, ChangeSkillModule.Instance.ChangeSkillResult);
        }

        //关闭
        public void BtnCloseClick()
        {
            // Called by the module after a successful change; the next OnEnable rebuilds the list
            // and resets the selection to the first skill.
            gameObject.SetActive(false);
        }

        //停服维护
        void CloseServerRepair()
        {

        }

        //测试
        public void DebugTest()
        {
            LogController.Log(this, "测试日志");
        }
    }
}
