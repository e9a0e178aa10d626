/*
 * Shows the player's owned weapons or skills as a grid of item cells and switches between the two
 * lists with the tab buttons. SetBagWeaponInfo and SetBagSkillInfo each repaint the two tab
 * buttons, destroy every existing cell under Grids, then create one BagItem cell per entry from
 * GameDataManager and fill its child images, name text, marker and InfoTipsColClick data. Sprites
 * come from the three Get…Img helpers, which all pass through the shared SpriteItem field. The
 * weapon list is rebuilt each time the panel is enabled, so closing and reopening the bag always
 * lands on the weapon tab.
 */
using System.Collections.Generic;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.GameData;
using Game.Core.Resource;

namespace Game.Module.Hall
{
    //背包界面
    public class BagPanel : MonoBehaviour, IPanel
    {
        //关闭背包按钮
        public Button btnCloseBag;
        //背包武器按钮
        public Button btnBagWeapon;
        //背包技能按钮
        public Button btnBagSkill;
        //背包格子父节点
        public Transform Grids;
        //背包武器技能Item
        public GameObject BagItem;
        //武器个数
        int weaponCount;
        /// <summary>
        /// Shared slot that the loader callbacks in GetWeaponImg, GetSkillImg and GetBtnImg write
        /// into; each helper returns whatever this field holds when the load call returns.
        /// </summary>
        Sprite SpriteItem;
        public void HidePanel(bool destroy = true)
        {
        }
        public void ShowPanel()
        {

        }
        /// <summary>
        /// On first activation Unity runs Awake and then OnEnable, so the weapon grid is built
        /// twice here; the second build destroys the cells made by the first.
        /// </summary>
        void Awake()
        {
            SetBagWeaponInfo();
        }

        /// <summary>
        /// Runs on every reactivation, including after BtnCloseBagClick hides the panel, so the bag
        /// reopens on the weapon tab with fresh data.
        /// </summary>
        void OnEnable()
        {
            SetBagWeaponInfo();
        }

        //初始化
        private void Start()
        {
            // Start runs once per instance, so each listener is added only once even though the
            // panel is shown and hidden many times.
            btnCloseBag.onClick.AddListener(BtnCloseBagClick);
            btnBagWeapon.onClick.AddListener(SetBagWeaponInfo);
            btnBagSkill.onClick.AddListener(SetBagSkillInfo);
        }
        Sprite GetWeaponImg(string path)
        {
            // The returned sprite is the newly loaded one only if the loader has already invoked
            // this callback when the call returns; otherwise the previous SpriteItem value, which
            // may be null, is returned.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), go =>
            {
                SpriteItem = go;
            }, false, true);
            return SpriteItem;
        }

        Sprite GetSkillImg(string path)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), go =>
            {
                SpriteItem = go;
            }, false, true);
            return SpriteItem;
        }
        Sprite GetBtnImg(string path)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/Bag/{0}", path), go =>
            {
                SpriteItem = go;
            }, false, true);
            return SpriteItem;
        }
        //设置背包武器数据
        void SetBagWeaponInfo()
        {
            // Swapping Skill_bg and Skill_bg2 between the two tab buttons marks the weapon tab as
            // selected; SetBagSkillInfo applies the reverse pair.
            btnBagWeapon.GetComponent<Image>().sprite = GetBtnImg("Skill_bg");
            btnBagSkill.GetComponent<Image>().sprite = GetBtnImg("Skill_bg2");

            if (Grids.transform.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays constant
                // during the loop and every old cell is reached; the old cells remain children
                // until then.
                for (int i = 0; i < Grids.transform.childCount; i++)
                {
                    Destroy(Grids.transform.GetChild(i).gameObject);
                }
            }
            // Cells are created in the dictionary's enumeration order; an empty dictionary leaves
            // the grid empty.
            Dictionary<int, WeaponObj> allOwenWeaponDir = GameDataManager.Instance.GetOwenAllWeapon();
            foreach (var item in allOwenWeaponDir)
            {
                //生成一个武器Item
                GameObject weaponItem = Instantiate(BagItem, Grids.transform);
                //武器底图
                weaponItem.transform.GetChild(0).GetComponent<Image>().sprite = GetWeaponImg("Round");
                //按钮底图
                weaponItem.transform.GetChild(1).GetComponent<Image>().sprite = GetBtnImg("Bottom");
                // The cell's click component receives the weapon id and TipType.weapon, so it
                // knows which entry and which list the cell belongs to.
                weaponItem.GetComponent<InfoTipsColClick>().bagId = item.Value.weapon_id;
                weaponItem.GetComponent<InfoTipsColClick>().tipType = TipType.weapon;
                //武器图片
                weaponItem.transform.GetChild(2).GetComponent<Image>().sprite = GetWeaponImg(item.Value.weapon_file);
                //武器名字
                weaponItem.transform.GetChild(3).GetComponent<Text>().text = string.Format("<color=#323232>{0}</color>", item.Value.weapon_name);
                //判断是否是主武器
                if (item.Value.weapon_type == 4)
                {
                    // Child 4 is a marker shown only when weapon_type equals 4; both branches set
                    // it because each cell starts as a fresh copy of BagItem.
                    weaponItem.transform.GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    weaponItem.transform.GetChild(4).gameObject.SetActive(false);
                }
            }
        }
        //设置背包技能数据
        void SetBagSkillInfo()
        {
            btnBagWeapon.GetComponent<Image>().sprite = GetBtnImg("Skill_bg2");
            btnBagSkill.GetComponent<Image>().sprite = GetBtnImg("Skill_bg");

            if (Grids.transform.childCount > 0)
            {
                for (int i = 0; i < Grids.transform.childCount; i++)
                {
                    Destroy(Grids.transform.GetChild(i).gameObject);
                }
            }
            // Skill cells use the same child layout as weapon cells, with the Round2 and Bottom2
            // backgrounds and white name text.
            Dictionary<int, SkillObj> SkillObjDic = GameDataManager.Instance.GetOwenSkillDic();
            foreach (var item in SkillObjDic)
            {
                //生成一个技能Item
                GameObject skillItem = Instantiate(BagItem, Grids.transform);
                //技能底图
                skillItem.transform.GetChild(0).GetComponent<Image>().sprite = GetSkillImg("Round2");
                //按钮底图
                skillItem.transform.GetChild(1).GetComponent<Image>().sprite = GetBtnImg("Bottom2");
                skillItem.GetComponent<InfoTipsColClick>().bagId = item.Value.skill_id;
                skillItem.GetComponent<InfoTipsColClick>().tipType = TipType.skill;
                //技能图片
                skillItem.transform.GetChild(2).GetComponent<Image>().sprite = GetSkillImg(item.Value.skill_file);
                //技能名字
                skillItem.transform.GetChild(3).GetComponent<Text>().text = string.Format("<color=#FFFFFF>{0}</color>", item.Value.skill_name);
                // Same marker rule as the weapon list: child 4 is shown only for skill_type 4.
                if (item.Value.skill_type == 4)
                {
                    skillItem.transform.GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    skillItem.transform.GetChild(4).gameObject.SetActive(false);
                }
            }
        }
        void BtnCloseBagClick()
        {
            // Only deactivates the object; the cells are left in place until OnEnable rebuilds
            // them.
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
