/*
 * Builds and refreshes the daily sign-in grid. Awake instantiates one item per sign-in day and
 * fills its day label, reward icon and count from GameDataManager's reward list. OnEnable then
 * sets each item's state from consecutiveNum and canSignIn. A click on a tagged sign button posts
 * the sign-in and records the clicked object, and SignInEnd later uses that record to mark the
 * item as done. The item prefab's child indices (2 label, 3 icon, 4 count, and 0, 5, 6 for state)
 * are assumed throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.GameData;
using Game.Core.Resource;
using Game.Core.Download;
using Game.Core.Const;
using LogFramework;

namespace Game.Module.Hall
{
    public class SignInPanel : MonoBehaviour,IPanel
    {
        public Button btnClose;//关闭签到

        GameObject[] btnSigns;//多个签到按钮
        public Transform itemGrid;//签到项父类
        GameObject btnSignInObj;//签到物体

        Sprite signEnd;//签到完成图片
        Sprite signCurrent;//签到当前图片
        Sprite gold;//金币图片
        Sprite diamond;//钻石图片
        Sprite icon;
        /// <summary>
        /// Shared slot written by the load callbacks of GetImg and GetRewardImg and returned by
        /// them; icon plays the same role for GetWeaponImg and GetPersonImg.
        /// </summary>
        Sprite SpriteItem;

        public void HidePanel(bool destroy = true)
        {

        }
        public void ShowPanel()
        {

        }

        /// <summary>
        /// Returns whatever SpriteItem holds when the call returns. That is the requested sprite
        /// only if the load callback has already run; otherwise it is the value left by an earlier
        /// load.
        /// </summary>
        Sprite GetImg(string path)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/{0}", path), (go) =>
            {
                SpriteItem = go;
            }, false, true);
            return SpriteItem;
        }
        Sprite GetRewardImg(string path)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", path), (go) =>
            {
                SpriteItem = go;
            }, false, true);
            return SpriteItem;
        }

        private void Awake()
        {
            signEnd = GetImg("Sign01");
            signCurrent = GetImg("Sign02");
            gold = GetRewardImg("Gold");
            diamond = GetRewardImg("Diamond");
            GameObject itemPrefab = Resources.Load("Prefabs/UI/SignIn/SignInItem", typeof(GameObject)) as GameObject;
            // signRewardObjs must hold at least SignMaxDays entries, since it is indexed by i for
            // every item.
            for (int i = 0; i < GameDataManager.Instance.SignMaxDays; i++)
            {
                GameObject dayItem = Instantiate(itemPrefab, itemGrid);
                int day = i + 1;
                dayItem.transform.GetChild(2).GetComponent<Text>().text = "第 "+day+ " 天";
                // Reward priority per day is gold if any. Otherwise, when diamonds are set, the
                // order is an unowned persona, then an unowned weapon, then the diamonds. E.g.
                // gold 0, diamonds 50, persona 3 already owned and weapon 0 shows the diamond icon
                // and X50. When both gold and diamonds are 0, the prefab's own icon and text stay.
                if (GameDataManager.Instance.signRewardObjs[i].reward_gold > 0)
                {
                    dayItem.transform.GetChild(3).GetComponent<Image>().sprite = gold;
                    dayItem.transform.GetChild(4).GetComponent<Text>().text = "X" + GameDataManager.Instance.signRewardObjs[i].reward_gold;
                }
                else
                {
                    if(GameDataManager.Instance.signRewardObjs[i].reward_diamonds > 0)
                    {
                        if (GameDataManager.Instance.signRewardObjs[i].reward_personas>0)
                        {
                            if (GameDataManager.Instance.personasDic[GameDataManager.Instance.signRewardObjs[i].reward_personas].is_owned == false)
                            {
                                dayItem.transform.GetChild(3).GetComponent<Image>().sprite = GetPersonImg(GameDataManager.Instance.signRewardObjs[i].reward_personas); 
                                dayItem.transform.GetChild(4).GetComponent<Text>().text = "X1";
                                // continue skips the diamond fallback below, so an unowned item is
                                // shown as one piece instead of its diamond amount.
                                continue;
                            }
                        }
                        if (GameDataManager.Instance.signRewardObjs[i].reward_weapons > 0)
                        {
                            if (GameDataManager.Instance.weaponsDic[GameDataManager.Instance.signRewardObjs[i].reward_weapons].is_owned == false)
                            {
                                dayItem.transform.GetChild(3).GetComponent<Image>().sprite = GetWeaponImg(GameDataManager.Instance.signRewardObjs[i].reward_weapons); 
                                dayItem.transform.GetChild(4).GetComponent<Text>().text = "X1";
                                continue;
                            }
                        }

                        dayItem.transform.GetChild(3).GetComponent<Image>().sprite = diamond;
                        dayItem.transform.GetChild(4).GetComponent<Text>().text = "X" + GameDataManager.Instance.signRewardObjs[i].reward_diamonds;
                    }
                    
                }
            }
        }

        Sprite GetWeaponImg(int weaponID)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", GameDataManager.Instance.weaponsDic[weaponID].weapon_file), (go) =>
            {
                icon = go;
            }, false, true);
            return icon;
        }
        Sprite GetPersonImg(int personID)
        {
            ResourcesManager.Instance.LoadSpriteFromGameobject(string.Format("Prefabs/UI/Icon/HeadIcon/{0}", GameDataManager.Instance.personasDic[personID].persona_file), (go) =>
            {
                icon = go;
            }, false, true);
            return icon;
        }



        private void OnEnable()
        {
            SetSignInfo();
        }

        /// <summary>
        /// Runs on every activation, so the grid follows the latest consecutiveNum and canSignIn.
        /// Exactly one of child 5's three children is active per item: index 1 for days already
        /// signed, index 0 for the claimable day, and index 2 otherwise.
        /// </summary>
        public void SetSignInfo()
        {
            int i = 0;
            foreach (Transform item in itemGrid)
            {
                i++;

                // A full streak of 7 wraps the shared count back to 0 in GameDataManager itself,
                // so the grid and BtnSignClick both see a new cycle.
                if (GameDataManager.Instance.consecutiveNum == 7)
                {
                    GameDataManager.Instance.consecutiveNum = 0;
                }
                // Day 1 of a fresh cycle is claimable when a sign-in is allowed today.
                if (GameDataManager.Instance.consecutiveNum == 0 && i == 1 && GameDataManager.Instance.canSignIn)
                {
                    item.GetChild(0).gameObject.SetActive(true);
                    item.GetChild(6).transform.gameObject.SetActive(false);
                    item.GetChild(5).GetChild(0).gameObject.SetActive(true);
                    item.GetChild(5).GetChild(1).gameObject.SetActive(false);
                    item.GetChild(5).GetChild(2).gameObject.SetActive(false);
                }
                else
                {
                    // E.g. consecutiveNum 2 with canSignIn true gives items 1 and 2 the signed
                    // state, item 3 the claimable state and items 4 to 7 the locked state. With
                    // canSignIn false, item 3 keeps child 0 active but takes the locked state.
                    if (i <= GameDataManager.Instance.consecutiveNum)
                    {
                        item.GetChild(0).gameObject.SetActive(false);
                        item.GetChild(6).transform.gameObject.SetActive(true);
                        item.GetChild(5).GetChild(0).gameObject.SetActive(false);
                        item.GetChild(5).GetChild(1).gameObject.SetActive(true);
                        item.GetChild(5).GetChild(2).gameObject.SetActive(false);

                    }
                    else if (i == GameDataManager.Instance.consecutiveNum + 1 && GameDataManager.Instance.canSignIn == true)
                    {
                        item.GetChild(0).gameObject.SetActive(true);
                        item.GetChild(6).transform.gameObject.SetActive(false);
                        item.GetChild(5).GetChild(0).gameObject.SetActive(true);
                        item.GetChild(5).GetChild(1).gameObject.SetActive(false);
                        item.GetChild(5).GetChild(2).gameObject.SetActive(false);
                    }
                    else
                    {
                        if (i == GameDataManager.Instance.consecutiveNum + 1)
                        {
                            item.GetChild(0).gameObject.SetActive(true);
                        }
                        else
                        {
                            item.GetChild(0).gameObject.SetActive(false);
                        }
                        item.GetChild(6).transform.gameObject.SetActive(false);
                        item.GetChild(5).GetChild(0).gameObject.SetActive(false);
                        item.GetChild(5).GetChild(1).gameObject.SetActive(false);
                        item.GetChild(5).GetChild(2).gameObject.SetActive(true);
                    }

                }

                //最后一天是钻石时
                if (i == 7)
                {

                    // Day 7's reward is re-evaluated on each refresh because its persona may have
                    // become owned since Awake. personasDic must contain that day's
                    // reward_personas key even when it is 0. overrideSprite takes precedence over
                    // the sprite Awake assigned.
                    if (GameDataManager.Instance.personasDic[GameDataManager.Instance.signRewardObjs[i - 1].reward_personas].is_owned == false)
                    {
                        item.transform.GetChild(3).GetComponent<Image>().sprite = GetPersonImg(GameDataManager.Instance.signRewardObjs[i - 1].reward_personas);
                        item.transform.GetChild(4).GetComponent<Text>().text = "X1";
                    }
                    else
                    {
                        item.transform.GetChild(3).GetComponent<Image>().overrideSprite = diamond;
                        item.transform.GetChild(4).GetComponent<Text>().text = "X" + GameDataManager.Instance.signRewardObjs[i - 1].reward_diamonds;

                    }
                }
            }
        }

        private void Start()
        {
            //获取所有标记为btnSign的物体
            btnSigns = GameObject.FindGameObjectsWithTag("btnSign");
            // The tag search covers the whole scene, runs once and returns only active objects, so
            // only tagged buttons active at Start get BtnSignClick; buttons activated later are
            // not wired.
            foreach (var item in btnSigns)
            {
                if (item.activeInHierarchy)
                {
                    item.GetComponent<Button>().onClick.AddListener(BtnSignClick);
                }
            }

            btnClose.onClick.AddListener(BtnCloseSignClick);

        }

        void BtnSignClick()
        {
            RewardModule.Instance.type = RewardType.signIn;
            // consecutiveNum still holds the count before this sign-in, so it is the zero-based
            // index of the day being claimed, e.g. 2 for day 3.
            RewardModule.Instance.id = GameDataManager.Instance.consecutiveNum;
            // Index 6 is day 7: isDiamond is true when that day's persona is already owned, which
            // matches the diamond display in SetSignInfo.
            if (GameDataManager.Instance.personasDic[GameDataManager.Instance.signRewardObjs[6].reward_personas].is_owned == true)
            {
                RewardModule.Instance.isDiamond = true;
            }
            else
            {
                RewardModule.Instance.isDiamond = false;
            }

            Dictionary<string, string> strDict = new Dictionary<string, string>();
            strDict.Add("user_id", GameDataManager.Instance.UserId+"");
            DownloadManager.Instance.HttpPost(string.Format("{0}{1}", AppConst.OfficalServerIP, AppConst.Url_signIn), strDict, SignInModule.Instance.SignInResult);

            strDict = null;
            // The clicked button is still the event system's selected object at this point.
            // SignInEnd relies on this record, so it must only run after a click.
            btnSignInObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        }


        /// <summary>
        /// Marks only the clicked item, through the button's parent and grandparent, without a full
        /// SetSignInfo refresh.
        /// </summary>
        public void SignInEnd()
        {
            btnSignInObj.SetActive(false);
            btnSignInObj.transform.parent.GetChild(1).gameObject.SetActive(true);
            btnSignInObj.transform.parent.parent.GetChild(1).GetComponent<Image>().sprite = signEnd;

        }

        /// <summary>
        /// Hiding keeps the built items; the next OnEnable refreshes their states.
        /// </summary>
        void BtnCloseSignClick()
        {
            this.gameObject.SetActive(false);
        }

        void CloseServerRepair()
        {
        }

        /// <summary>
        /// 测试方法
        /// </summary>
        public void DebugTest()
        {
            LogController.Log(this, "测试日志");
        }
    }
}
