/*
 * Lists the player's owned weapons and lets one be equipped into the slot chosen in
 * ChangeWeaponModule.weaponPos. Each time the panel is enabled, SetItemWeaponInfo destroys the old
 * cells and builds one per owned weapon. It marks weapons already equipped on the current persona
 * and weapons above the player's level, and wires each cell's use button. A use click stores the
 * clicked object and weapon key, then UseWeaponClick posts the change, and
 * ChangeWeaponModule.ChangeWeaponResult later calls ClickObj and BtnCloseBagClick on this panel.
 */
using System.Collections.Generic;
using LogFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Download;
using Game.Core.Const;

namespace Game.Module.Hall
{
    //换武界面
    public class ChangeWeaponPanel : MonoBehaviour, IPanel
    {
        //关闭背包按钮
        public Button btnCloseBag;
        //ItemWeaponGridsParent
        public Transform weaponGrids;
        //替换武器Item
        public GameObject changeWeaponItem;
        //武器个数
        int weaponCount;
        //当前item武器实例
        GameObject clickObj;
        //当前选中的武器Id
        public int currentWeaponId;
        Sprite weaponImg;
        public void HidePanel(bool destroy = true)
        {
        }

        public void ShowPanel()
        {
        }
        void Awake()
        {
            // Awake runs once per instance, so the flag is set when the panel is first created and
            // weaponCount holds the weapon count at that moment.
            HallModule.Instance.isHaveChangeWeaponPanel = true;
            //获取武器数量
            weaponCount = GameDataManager.Instance.GetOwenWeapon().Count;
        }
        void OnEnable()
        {
            SetItemWeaponInfo();
        }

        Sprite GetWeaponImg(string path)
        {
            // Returns the weaponImg field, which this callback sets; the sprite is the new one
            // only if the callback has run before the return.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), go =>
            {
                weaponImg = go;
            }, false, true);
            return weaponImg;
        }
        //设置武器内容
        public void SetItemWeaponInfo()
        {
            //清空武器
            if (weaponGrids.transform.childCount > 0)
            {
                for (int i = 0; i < weaponGrids.transform.childCount; i++)
                {
                    // Destroy takes effect at the end of the frame, so childCount stays constant
                    // and every old cell is removed.
                    Destroy(weaponGrids.transform.GetChild(i).gameObject);
                }
            }
            Dictionary<int, WeaponObj> allOwenWeaponDir = GameDataManager.Instance.GetOwenWeapon();

            foreach (var item in allOwenWeaponDir)
            {
                //生成一个武器Item
                GameObject weaponItem = Instantiate(changeWeaponItem, weaponGrids.transform);
                //武器图标
                weaponImg = GetWeaponImg(item.Value.weapon_file);
                // Child 1 shows the icon, child 4 the name, and the tip component receives
                // weapon_id.
                weaponItem.transform.GetChild(1).GetComponent<Image>().sprite = weaponImg;
                //武器名称
                weaponItem.transform.GetChild(4).GetComponent<Text>().text = item.Value.weapon_name;
                weaponItem.GetComponent<WeaponTipsCol>().bagId = item.Value.weapon_id;
                //是否可用
                if (GameDataManager.Instance.personasDic[GameDataManager.Instance.PersonaId].other_weapon_a_id == item.Key ||
                    GameDataManager.Instance.personasDic[GameDataManager.Instance.PersonaId].other_weapon_b_id == item.Key ||
                    GameDataManager.Instance.personasDic[GameDataManager.Instance.PersonaId].main_weapon_id == item.Key)
                {
                    //可以使用
                    weaponItem.transform.GetChild(2).gameObject.SetActive(false);
                    // A weapon counts as equipped when its dictionary key matches the persona's
                    // main_weapon_id or either other weapon id; such a cell gets no use button,
                    // only the status label.
                    weaponItem.transform.GetChild(5).gameObject.SetActive(false);
                    //此武器正在使用
                    weaponItem.transform.GetChild(6).gameObject.SetActive(true);
                    weaponItem.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = "已装备";
                }
                else
                {
                    //可以使用
                    weaponItem.transform.GetChild(2).gameObject.SetActive(true);
                    // For an unequipped weapon, a level below use_level hides the use button and
                    // shows the required level instead, for example UserLevel 8 and use_level 10
                    // gives the label 使用等级10; at or above use_level the use button replaces the
                    // label.
                    if (GameDataManager.Instance.UserLevel < item.Value.use_level)
                    {
                        //武器等级是否符合要求
                        //此武器不可使用
                        weaponItem.transform.GetChild(5).gameObject.SetActive(false);
                        weaponItem.transform.GetChild(6).gameObject.SetActive(true);
                        weaponItem.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = "使用等级" + item.Value.use_level;
                    }
                    else
                    {
                        //武器等级符合
                        //此武器可使用按钮
                        weaponItem.transform.GetChild(5).gameObject.SetActive(true);
                        //此武器可使用内容
                        weaponItem.transform.GetChild(6).gameObject.SetActive(false);
                    }
                }
                //套用
                weaponItem.transform.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
                {
                    // A listener is added to every cell's child 5 button, but hidden buttons
                    // cannot be clicked; the object the EventSystem selected for this click is
                    // kept in clickObj, and the dictionary key is what is sent as the weapon id.
                    clickObj = EventSystem.current.currentSelectedGameObject;
                    currentWeaponId = item.Key;
                    UseWeaponClick(item.Key);
                });
            }
        }
        //武器使用按钮
        void UseWeaponClick(int weaponId)
        {
            // User id, persona id and weapon key are sent as strings; the slot comes from
            // ChangeWeaponModule.weaponPos.
            Dictionary<string, string> param = new Dictionary<string, string>();
            //Uid
            param.Add("user_id", GameDataManager.Instance.UserId + string.Empty);
            //角色Id
            param.Add("change_personas_id", GameDataManager.Instance.PersonaId + string.Empty);
            //武器Id
            param.Add("change_weapons_id", weaponId + string.Empty);
            //武器类型
            if (ChangeWeaponModule.Instance.weaponPos == 1)
            {
                //副武器1
                param.Add("change_weapons_type", "1");
            }
            else if (ChangeWeaponModule.Instance.weaponPos == 2)
            {
                //副武器2
                param.Add("change_weapons_type", "2");
            }
            else
            {
                // For any weaponPos other than 1 or 2 the request is still posted, without
                // change_weapons_type.
                LogController.Log(this, "武器位置不对", ColorType.Red);
            }
            // The reply is handled by ChangeWeaponModule.ChangeWeaponResult, which calls this
            // panel's ClickObj and BtnCloseBagClick on success.
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.Url_changeWeapon), param, ChangeWeaponModule.Instance.ChangeWeaponResult);
        }
        //初始化
        void Start()
        {
            btnCloseBag.onClick.AddListener(BtnCloseBagClick);
        }

        //点击后刷新界面数据
        public void ClickObj()
        {
            //清空武器
            foreach (Transform item in weaponGrids.transform)
            {
                // Destroying while enumerating the transform works because Destroy only takes
                // effect at the end of the frame.
                Destroy(item.gameObject);
            }
            // After the cells are cleared, persona data is requested again through
            // HallModule.GetPersonInfo.
            HallModule.Instance.GetPersonInfo();
        }
        //关闭背包
        public void BtnCloseBagClick()
        {
            // Only deactivates the object; the next OnEnable rebuilds the list from current data.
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
