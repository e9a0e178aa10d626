/*
 * Shows the items granted by a sign-in, a daily task or a store draw. On every enable it clears
 * the grid and rebuilds it from RewardModule's current fields and GameDataManager's tables. It
 * then restarts the effect object found by tag in Awake. Each reward becomes one RewardItem
 * instance whose child 0 is the icon and child 1 is the amount text. Close hides both effect and
 * panel. Because the panel is only deactivated, the next enable rebuilds with whatever
 * RewardModule holds at that time.
 */
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Module.Hall;
using Game.Module.Loading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Module.Hall
{
    public class RewardPanel : MonoBehaviour, IPanel {

        public Button btnClose;
        public Transform Grids;
        public GameObject RewardItem;

        //图片奖励类型
        private Sprite SpriteItem;

        //特效
        private GameObject rewardTX;

        public void HidePanel(bool destroy = true)
        {
            
        }


        public void ShowPanel()
        {
            
        }

        void Awake()
        {
            // FindGameObjectWithTag returns only active objects, so the tagged effect must be
            // active in the scene when the panel first wakes. The reference is kept and reused by
            // every OnEnable and by BtnClose.
            rewardTX = GameObject.FindGameObjectWithTag("RewardTX");
        }

        void OnEnable()
        {
            // The rebuild reads RewardModule, so its fields must already describe the new reward
            // when the panel is activated.
            SetRewardInfo();
            // Turning the effect off and then on restarts it even if it was still active from a
            // previous showing.
            rewardTX.SetActive(false);
            rewardTX.SetActive(true);
        }

        /// <summary>
        /// 获取武器的图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Sprite GetWeaponImg(string path)
        {
            // The name is placed under the HeadIcon folder, for example "Diamond" becomes
            // Prefabs/UI/Icon/HeadIcon/Diamond.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), (Sprite go) =>
            {
                SpriteItem = go;
            });
            // The returned sprite is the value of the shared SpriteItem field at return. It is the
            // newly requested one only if the load callback has already run.
            return SpriteItem;

        }

        private Sprite GetRewardImg(string path)
        {
            // It uses the same folder and the same shared SpriteItem field as GetWeaponImg, so the
            // same return rule holds.
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), (Sprite go) =>
            {
                SpriteItem = go;
            });
            return SpriteItem;
        }

        private void SetRewardInfo()
        {
            //清空上次的Grid
            foreach (Transform child in Grids)
            {
                // Destroy is deferred to the end of the frame, so old items stay in Grids until
                // then while the new ones are added.
                Destroy(child.gameObject);
            }
           
            //签到
            if (RewardModule.Instance.type == RewardType.signIn)
            {
                // Sign-in entry 6 shows either a single diamond item, when isDiamond is set, or
                // its persona and weapon rewards. Every other entry shows gold, diamonds and
                // experience.
                if (RewardModule.Instance.id == 6)
                {
                    if (RewardModule.Instance.isDiamond)
                    {
                        GameObject daimond = Instantiate(RewardItem, Grids);
                        daimond.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Diamond");
                        daimond.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_diamonds + "";

                    }
                    else
                    {
                        // reward_personas is used as a key into personasDic to get the icon file.
                        // The amount text is fixed at "1".
                        if (GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_personas > 0)
                        {
                            GameObject persona = Instantiate(RewardItem, Grids);
                            persona.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.personasDic[GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_personas].persona_file);
                            persona.transform.GetChild(1).GetComponent<Text>().text = "1";
                        }

                        // reward_weapons is likewise a key into weaponsDic. A value of zero or
                        // less adds no item.
                        if (GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_weapons > 0)
                        {
                            GameObject weapon = Instantiate(RewardItem, Grids);
                            weapon.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.weaponsDic[GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_weapons].weapon_file);
                            weapon.transform.GetChild(1).GetComponent<Text>().text = "1";
                        }
                    }

                    
                }
                else
                {
     
                    // Each amount above zero adds one item with that amount as text. For example,
                    // gold 100, diamonds 0 and exp 20 give two items, gold then exp.
                    if (GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_gold > 0)
                    {
                        GameObject gold = Instantiate(RewardItem, Grids);
                        gold.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Gold");
                        gold.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_gold + "";
                    }

                    if (GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_diamonds > 0)
                    {
                        GameObject daimond = Instantiate(RewardItem, Grids);
                        daimond.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Diamond");
                        daimond.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_diamonds + "";
                    }

                    if (GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_exp > 0)
                    {
                        GameObject exp = Instantiate(RewardItem, Grids);
                        exp.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Exp");
                        exp.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.signRewardObjs[RewardModule.Instance.id].reward_exp + "";
                    }
                }
                
            }
            else if (RewardModule.Instance.type == RewardType.task)//每日任务
            {
            
                // A task can add up to five items, in the order gold, diamonds, exp, persona and
                // weapon. Each is added only when its field is above zero.
                if (GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_gold > 0)
                {  
                    GameObject gold = Instantiate(RewardItem, Grids);
                    gold.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Gold");
                    gold.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_gold + "";
                }

                if (GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_diamonds > 0)
                {
                    GameObject daimond = Instantiate(RewardItem, Grids);
                    daimond.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Diamond");
                    daimond.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_diamonds + "";
                }
                if (GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_exp > 0)
                {
                    GameObject exp = Instantiate(RewardItem, Grids);
                    exp.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg("Exp");
                    exp.transform.GetChild(1).GetComponent<Text>().text = GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_exp + "";
                }

                // reward_persona and reward_weapon are keys into personasDic and weaponsDic, not
                // amounts, so each adds one item labelled "1".
                if (GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_persona > 0)
                {
                    GameObject persona = Instantiate(RewardItem, Grids);
                    persona.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.personasDic[GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_persona].persona_file);
                    persona.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
                if (GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_weapon > 0)
                {
                    GameObject weapon = Instantiate(RewardItem, Grids);
                    weapon.transform.GetChild(0).GetComponent<Image>().sprite =GetRewardImg(GameDataManager.Instance.weaponsDic[GameDataManager.Instance.allTaskInfoDic[RewardModule.Instance.id].reward_weapon].weapon_file);
                    weapon.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
            }
            else if (RewardModule.Instance.type == RewardType.store)//抽奖什么可得
            {
                //英雄
                if (RewardModule.Instance.wuPinType == WuPinType.persona)
                {
                    GameObject persona = Instantiate(RewardItem, Grids);
                    persona.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.personasDic[RewardModule.Instance.id].persona_file);
                    persona.transform.GetChild(1).GetComponent<Text>().text = "1";
                }

                //武器
                if (RewardModule.Instance.wuPinType == WuPinType.weapon)
                {
                    GameObject weapon = Instantiate(RewardItem, Grids);
                    weapon.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.weaponsDic[RewardModule.Instance.id].weapon_file);
                    weapon.transform.GetChild(1).GetComponent<Text>().text = "1";
                }

                if (RewardModule.Instance.wuPinType == WuPinType.skill)
                {
                    GameObject skill = Instantiate(RewardItem, Grids);
                    skill.transform.GetChild(0).GetComponent<Image>().sprite = GetRewardImg(GameDataManager.Instance.skillDic[RewardModule.Instance.id].skill_file);
                    skill.transform.GetChild(1).GetComponent<Text>().text = "1";
                }
            }
        }

        private void Start()
        {
            btnClose.onClick.AddListener(BtnClose);
        }

        private void BtnClose()
        {
            // The effect lives outside this panel, so it is hidden explicitly; otherwise it would
            // keep playing after the panel closes.
            rewardTX.SetActive(false);
            this.gameObject.SetActive(false);
        }
        private void CloseServerRepair()
        {

        }

        public void DebugTest()
        {
            LogFramework.LogController.Log(this,"测试日志");
        }
    }
}
