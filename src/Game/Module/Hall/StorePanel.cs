/*
 * Runs a three-tab shop screen for characters, weapons and skills, whose entries come from
 * dictionaries on the GameDataManager singleton. Each time the object is enabled, and whenever a
 * tab button is pressed, one of the three Init methods does the same work: it highlights its tab,
 * shows its page, fills the detail area from the dictionary's first entry, and rebuilds the grid
 * with one instantiated item per entry. Each grid item carries a click handler that refills the
 * details for its own entry. The Init methods and these handlers share state through storeType,
 * storeItemId and the two price fields, which the gold and diamond buy buttons read when pressed.
 * A confirmed purchase records the item in RewardModule, posts a form to the endpoint chosen by
 * storeType, and passes the reply to StoreModule.BuyStoreResult. Icons come from ResourcesManager
 * through small helpers that all write into one shared sprite field.
 */
using DG.Tweening;
using Game.Core;
using Game.Core.Const;
using Game.Core.Download;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Module.Hall;
using LogFramework;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Module.Hall
{
    /// <summary>
    /// Implements IPanel, but in this class opening and closing work by switching the GameObject's
    /// active state, through OnEnable and BtnCloseStoreClick.
    /// </summary>
    public class StorePanel : MonoBehaviour, IPanel
    {
        /// <summary>
        /// Pressing it deactivates the panel. The next activation rebuilds the character tab
        /// through OnEnable.
        /// </summary>
        public Button btnCloseSrore;
        /// <summary>
        /// 1人物购买；2武器；3技能
        /// </summary>
        public int storeType = 1;
        /// <summary>
        /// Tab buttons. Each Init method writes rich-text colour into child 0's Text and swaps the
        /// Image overrideSprite. The pressed tab gets #6AEDF5 text and Select_button, and the other
        /// two get white text and Unchecked_button.
        /// </summary>
        public Button btnPersonStory;
        public Button btnWeaponStory;
        public Button btnSkillStory;
        /// <summary>
        /// The selection code shows, hides and repositions these buttons, depending on which of the
        /// entry's two prices are above zero and whether it is owned or locked.
        /// </summary>
        public Button btnGoldBuy;
        public Button btnDiamondBuy;
        /// <summary>
        /// Price labels, written from the selected entry's buy_gold and buy_diamonds. When an owned
        /// or type 3 entry is clicked in the grid, they keep their previous text while both buy
        /// buttons are hidden.
        /// </summary>
        public Text txtGoldBuyCount;
        public Text txtDiamondBuyCount;
        public Text txtPersonName;
        public Text txtPersonWeaponName;
        public Image imgPerson;
        public Image imgPersonWerpon;
        public Text txtWeaponName;
        public Text txtWeaponInfo;
        public Text txtUseLv;
        public Text txtGold;
        public Text txtDiamond;
        public Text txtSkillName;
        public Text txtSkillInfo;
        public Text txtSkillUseLv;
        /// <summary>
        /// On the character page this shows the attack-type label of the character's main weapon,
        /// taken from WeaponTipsCol.names.
        /// </summary>
        public Text txtWeaponSkill;
        public Image imgSkill;
        public Image imgWeapon;
        /// <summary>
        /// Parent of the grid items. Every Init call destroys its current children and instantiates
        /// one storeItem copy per dictionary entry.
        /// </summary>
        public Transform Grids;
        /// <summary>
        /// Shown only for an unowned entry whose type field equals 3, with its child 0 Text set to
        /// the achievement hint. Every other selection hides it.
        /// </summary>
        public GameObject imgLock;

        /// <summary>
        /// Grid item template. The code expects a StoreItem component and child 0 to be a Button
        /// whose children 0, 2 and 3 are the icon Image, the name Text and an object shown only for
        /// unowned entries. Child 1 is an object turned on for the default or clicked entry.
        /// </summary>
        public GameObject storeItem;
        /// <summary>
        /// Tab pages. After any Init call exactly one of the three is active.
        /// </summary>
        public GameObject storePersonPage;
        public GameObject storeWeaponPage;
        public GameObject storeSkillPage;
        /// <summary>
        /// Key of the currently selected entry in whichever dictionary storeType points to. The buy
        /// dialogs read it only when the player confirms, so it is the selection at that moment.
        /// </summary>
        private int storeItemId;
        /// <summary>
        /// Prices of the selected entry, used only to fill the {0} slot of the confirmation
        /// dialogs. They are rewritten by each Init call and each grid click.
        /// </summary>
        private int storeGoldJia;
        private int storeDiamondJia;
        /// <summary>
        /// Tab backgrounds, loaded once in Awake through Resources.Load. A missing path gives null,
        /// which the as-cast keeps; a null overrideSprite leaves the Image's normal sprite showing.
        /// </summary>
        private Sprite Select_button;
        private Sprite Unchecked_button;
        /// <summary>
        /// Shared target of every icon-loader callback. The helpers return this field right after
        /// asking ResourcesManager for a sprite. They therefore return the new sprite only if the
        /// callback ran before LoadSpriteFromGameobject returned, and otherwise the sprite from an
        /// earlier load.
        /// </summary>
        private Sprite SpriteItem;
        /// <summary>
        /// Anchored positions copied onto the buy buttons: top and bottom when both prices are
        /// positive, the middle one when only one price is.
        /// </summary>
        public RectTransform btnPosTop;
        public RectTransform btnPosZhong;
        public RectTransform btnPosBottom;

        public void HidePanel(bool destroy = true)
        {
        }

        public void ShowPanel()
        {

        }

        private void Awake()
        {
            // Sets the HallModule flag that a store panel exists. Nothing in this class sets it
            // back to false.
            Singleton<HallModule>.Instance.isHaveStorePanel = true;

            Select_button = Resources.Load("Prefabs/UI/Icon/Select_button", typeof(Sprite)) as Sprite;
            Unchecked_button = Resources.Load("Prefabs/UI/Icon/Unchecked_button", typeof(Sprite)) as Sprite;
        }
        /// <summary>
        /// Runs on every activation. On the first one it runs before Start, so the character tab is
        /// built before the tab and buy listeners are registered. Reopening the panel always lands
        /// on the character tab with a freshly built grid.
        /// </summary>
        void OnEnable()
        {
            StorePersonInit();
        }

        void Start()
        {
            // Listeners are added here only once. AddListener does not replace existing handlers,
            // so registering them on every enable would stack duplicate handlers.
            btnCloseSrore.onClick.AddListener(BtnCloseStoreClick);
            btnPersonStory.onClick.AddListener(StorePersonInit);
            btnWeaponStory.onClick.AddListener(StoreWeaponInit);
            btnSkillStory.onClick.AddListener(StoreSkillInit);
            // The lambdas read storeItemId when clicked, not when registered, so each click acts
            // on the selection current at that time.
            btnGoldBuy.onClick.AddListener(() =>
            {
                BtnGoldBuyClick(storeItemId);
            });
            btnDiamondBuy.onClick.AddListener(() =>
            {
                BtnDiamondBuyClick(storeItemId);
            });
        }

        #region 购买人物关卡
        #region 商店人物内容
        /// <summary>
        /// Builds the character tab: refreshes the gold and diamond totals, highlights the tab,
        /// shows the character page, fills the details from personasDic.First(), then rebuilds the
        /// grid. First() throws InvalidOperationException if personasDic is empty. The weaponsDic
        /// lookups throw KeyNotFoundException if main_weapon_id is not a key there.
        /// </summary>
        public void StorePersonInit()
        {
            // Totals are read fresh from GameDataManager on every tab switch, which is the only
            // place this panel updates them.
            txtGold.text = Singleton<GameDataManager>.Instance.Gold + "";
            txtDiamond.text = Singleton<GameDataManager>.Instance.Diamond + "";
            storeType = 1;
            LogController.Log(this, "人物购买模式", ColorType.Cyan);//Cyan
            btnPersonStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#6AEDF5>角色</color>";
            btnWeaponStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>武器</color>";
            btnSkillStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>技能</color>";
            btnPersonStory.GetComponent<Image>().overrideSprite = Select_button;
            btnWeaponStory.GetComponent<Image>().overrideSprite = Unchecked_button;
            btnSkillStory.GetComponent<Image>().overrideSprite = Unchecked_button;
            storePersonPage.SetActive(true);
            storeWeaponPage.SetActive(false);
            storeSkillPage.SetActive(false);
            //详情
            txtPersonName.text = Singleton<GameDataManager>.Instance.personasDic.First().Value.persona_name;//默认第1个
            // Both the weapon name and the attack-type label go through weaponsDic with the
            // character's main_weapon_id. The attack_type value must be a valid index or key of
            // WeaponTipsCol.names.
            txtPersonWeaponName.text = Singleton<GameDataManager>.Instance.weaponsDic[Singleton<GameDataManager>.Instance.personasDic.First().Value.main_weapon_id].weapon_name;
            txtWeaponSkill.text = WeaponTipsCol.names[Singleton<GameDataManager>.Instance.weaponsDic[Singleton<GameDataManager>.Instance.personasDic.First().Value.main_weapon_id].attack_type];
            // Before returning the prefab, GetStorePerson destroys every object already tagged
            // StorePlayer. The tag set on the next line is what lets the next call remove this
            // instance, so only the newest preview model is left.
            GameObject player = Instantiate(GetStorePerson(Singleton<GameDataManager>.Instance.personasDic.First().Value.persona_file));
            player.tag = "StorePlayer";
            // The default path and the grid click both put the preview at the same world position,
            // (-50, 0, 0).
            player.transform.position = new Vector3(-50, 0, 0);
            imgPersonWerpon.GetComponent<Image>().overrideSprite = GetPersonWeaponSpr(Singleton<GameDataManager>.Instance.personasDic.First().Value.main_weapon_id);
            txtGoldBuyCount.text = Singleton<GameDataManager>.Instance.personasDic.First().Value.buy_gold + "";
            txtDiamondBuyCount.text = Singleton<GameDataManager>.Instance.personasDic.First().Value.buy_diamonds + "";
            // These defaults from First() are written again by the grid loop for its first entry,
            // with the same values when the dictionary enumerates in the same order.
            storeGoldJia = Singleton<GameDataManager>.Instance.personasDic.First().Value.buy_gold;
            storeDiamondJia = Singleton<GameDataManager>.Instance.personasDic.First().Value.buy_diamonds;
            storeItemId = Singleton<GameDataManager>.Instance.personasDic.First().Key;
            // Destroy takes effect at the end of the frame, so the foreach over Grids is not
            // disturbed. Until then the old items still count in childCount, with the new items
            // added after them.
            if (Grids.childCount > 0)
                foreach (Transform child in Grids)
                {
                    Destroy(child.gameObject);
                }
            // num counts entries so that the first one (num == 1) becomes the default selection.
            // That entry gets child 1 turned on and decides the buy buttons and lock; every other
            // item starts with child 1 off.
            int num = 0;
            foreach (var kvp in Singleton<GameDataManager>.Instance.personasDic)
            {
                num++;
                GameObject item = Instantiate(storeItem, Grids);
                // Stores the entry's dictionary key on the item's StoreItem component.
                item.GetComponent<StoreItem>().personID = kvp.Key;
                if (num == 1)
                {
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //是否拥有
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        // Unowned characters with persona_type 3 cannot be bought here. Both buy
                        // buttons are hidden and the lock shows its hint text.
                        if (kvp.Value.persona_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            //是否能用金币购买
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                            // Button layout by price. For example, buy_gold 500 with buy_diamonds
                            // 50 shows both, gold at top and diamond at bottom. 500 with 0 shows
                            // only gold in the middle, and 0 with 50 only diamond in the middle.
                            // If both prices are zero or less, no branch runs and the buttons keep
                            // their earlier visibility and positions.
                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                        }

                    }
                    //默认选择
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;
                }
                else
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                }

                // Per-entry click handler. Since C# 5 each foreach iteration has its own kvp, and
                // item is declared inside the loop body, so every handler works on its own entry
                // and its own grid item.
                item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {

                    // GameObject.Find searches only active objects. This line hides the first
                    // active object named imgClickBg it finds, and SetActive throws
                    // NullReferenceException when none is active. The clicked item's child 1 is
                    // turned on afterwards.
                    GameObject clickBg = GameObject.Find("imgClickBg");
                    clickBg.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //显示该内容
                    txtPersonName.text = kvp.Value.persona_name;
                    txtPersonWeaponName.text = Singleton<GameDataManager>.Instance.weaponsDic[kvp.Value.main_weapon_id].weapon_name;
                    txtWeaponSkill.text = WeaponTipsCol.names[Singleton<GameDataManager>.Instance.weaponsDic[kvp.Value.main_weapon_id].attack_type];
                    // Same preview replacement as the default path: old StorePlayer objects are
                    // destroyed before the new instance is tagged.
                    GameObject selectedPlayer = Instantiate(GetStorePerson(kvp.Value.persona_file));
                    selectedPlayer.transform.position = new Vector3(-50, 0, 0);
                    selectedPlayer.tag = "StorePlayer";
                    imgPersonWerpon.GetComponent<Image>().overrideSprite = GetPersonWeaponSpr(kvp.Value.main_weapon_id);
                    // Same owned / type 3 / price branching as the default entry: owned characters
                    // hide both buy buttons and the lock.
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        if (kvp.Value.persona_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                            // Price labels are updated only for purchasable characters. Owned or
                            // type 3 characters leave the previous numbers on the labels.
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                        }
                    }
                    // These three fields are the selection the buy buttons and their confirmation
                    // dialogs use.
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;
                }
);
                // Grid cell content: the icon comes from the HeadIcon folder by persona_file, the
                // name goes to child 2, and child 3 is shown only when the entry is not owned.
                item.transform.GetChild(0).GetChild(0).GetComponent<Image>().overrideSprite = GetStoreItemImg(kvp.Value.persona_file);
                item.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = kvp.Value.persona_name;
                if (kvp.Value.is_owned == true)
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                }
                else
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                }
            }
        }
        #region 动态加载商店图标加载图片
        /// <summary>
        /// Loads HeadIcon/&lt;path&gt; through ResourcesManager and returns the shared SpriteItem,
        /// so the result depends on the loader having run the callback before returning.
        /// </summary>
        Sprite GetStoreItemImg(string path)
        {
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadIcon/" + path,
                (Sprite go) =>
                {
                    SpriteItem = go;
                }, false, true);
            return SpriteItem;
        }

        //商店人物
        GameObject GetStorePerson(string path)
        {
            // Clears every preview model before the caller instantiates the next one. The return
            // value is the prefab asset from Resources/Prefabs/UIPlayer itself, not an instance.
            // It is null when nothing exists at that path, and the caller's Instantiate then
            // throws.
            GameObject[] players = GameObject.FindGameObjectsWithTag("StorePlayer");
            foreach (GameObject obj in players)
            {
                Destroy(obj);
            }
            return Resources.Load("Prefabs/UIPlayer/" + path, typeof(GameObject)) as GameObject;
        }
        #endregion
        #endregion
        #endregion

        #region 商店武器内容
        /// <summary>
        /// Builds the weapon tab with the same steps as the character tab, but from
        /// GetStoreWeaponDic(), which is called again for every field instead of being stored once.
        /// First() throws InvalidOperationException if it returns an empty collection.
        /// </summary>
        public void StoreWeaponInit()
        {
            txtGold.text = Singleton<GameDataManager>.Instance.Gold + "";
            txtDiamond.text = Singleton<GameDataManager>.Instance.Diamond + "";
            storeType = 2;
            LogController.Log(this, "武器购买模式", ColorType.Cyan);//Cyan
            btnPersonStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>角色</color>";
            btnWeaponStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#6AEDF5>武器</color>";
            btnSkillStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>技能</color>";
            btnPersonStory.GetComponent<Image>().overrideSprite = Unchecked_button;
            btnWeaponStory.GetComponent<Image>().overrideSprite = Select_button;
            btnSkillStory.GetComponent<Image>().overrideSprite = Unchecked_button;

            storePersonPage.SetActive(false);
            storeWeaponPage.SetActive(true);
            storeSkillPage.SetActive(false);
            //详情

            txtWeaponName.text = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.weapon_name;
            // txtWeaponInfo receives the attack-type label for the weapon, looked up in
            // WeaponTipsCol.names by attack_type.
            txtWeaponInfo.text = WeaponTipsCol.names[Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.attack_type];
            // Use-level colouring: a UserLevel below use_level gives red text (#E86C6C) and the
            // TipRed icon, otherwise blue text (#23B8E3) and TipBlue. For example, level 7 against
            // use_level 10 is red, while 10 against 10 is blue because the test is strictly
            // less-than.
            if (Singleton<GameDataManager>.Instance.UserLevel < Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.use_level)
            {
                txtUseLv.text = "<color=#E86C6C>使用等级：" + Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.use_level + "</color>";
                txtUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipRed");
            }
            else
            {
                txtUseLv.text = "<color=#23B8E3>使用等级：" + Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.use_level + "</color>";
                txtUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipBlue");
            }

            // The detail image is found through weaponsDic[weapon_id].weapon_file, so every
            // weapon_id in the store list must also be a key of weaponsDic.
            imgWeapon.GetComponent<Image>().overrideSprite = GetPersonWeaponSpr(Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.weapon_id);

            txtGoldBuyCount.text = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.buy_gold + "";
            txtDiamondBuyCount.text = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.buy_diamonds + "";
            storeGoldJia = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.buy_gold;
            storeDiamondJia = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Value.buy_diamonds;
            storeItemId = Singleton<GameDataManager>.Instance.GetStoreWeaponDic().First().Key;
            if (Grids.childCount > 0)
                foreach (Transform child in Grids)
                {
                    Destroy(child.gameObject);
                }
            int num = 0;
            foreach (var kvp in Singleton<GameDataManager>.Instance.GetStoreWeaponDic())
            {
                num++;
                GameObject item = Instantiate(storeItem, Grids);
                // Weapon keys are stored in StoreItem.weaponID.
                item.GetComponent<StoreItem>().weaponID = kvp.Key;
                if (num == 1)
                {
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //是否拥有
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        // weapon_type 3 locks an unowned weapon the same way persona_type 3 locks
                        // a character.
                        if (kvp.Value.weapon_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            //是否能用金币购买

                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                        }
                    }
                    //默认选择
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;
                }
                else
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                }

                // Same click flow as on the character tab, plus the use-level colouring for the
                // clicked weapon.
                item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject clickBg = GameObject.Find("imgClickBg");
                    clickBg.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //显示该内容
                    txtWeaponName.text = kvp.Value.weapon_name;
                    txtWeaponInfo.text = WeaponTipsCol.names[kvp.Value.attack_type];
                    if (Singleton<GameDataManager>.Instance.UserLevel < kvp.Value.use_level)
                    {
                        txtUseLv.text = "<color=#E86C6C>使用等级：" + kvp.Value.use_level + "</color>";
                        txtUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipRed");
                    }
                    else
                    {
                        txtUseLv.text = "<color=#23B8E3>使用等级：" + kvp.Value.use_level + "</color>";
                        txtUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipBlue");
                    }
                    imgWeapon.GetComponent<Image>().overrideSprite = GetPersonWeaponSpr(kvp.Value.weapon_id);
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        if (kvp.Value.weapon_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                        }
                    }
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;

                }
);
                // The grid icon comes from weapon_file through GetStoreItemImg. The detail image
                // goes through GetPersonWeaponSpr with weapon_id. Both resolve under the HeadIcon
                // folder.
                item.transform.GetChild(0).GetChild(0).GetComponent<Image>().overrideSprite = GetStoreItemImg(kvp.Value.weapon_file);
                item.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = kvp.Value.weapon_name;
                if (kvp.Value.is_owned == true)
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                }
                else
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                }
            }
        }

        #endregion

        #region 商店技能内容
        /// <summary>
        /// Builds the skill tab from GetStoreSkillDic() with the weapon tab's steps: use-level
        /// colouring, default details from the first entry, then the grid. The detail image comes
        /// from GetRountSkillSpr, which loads a variant of skill_file with "2" appended.
        /// </summary>
        public void StoreSkillInit()
        {
            txtGold.text = Singleton<GameDataManager>.Instance.Gold + "";
            txtDiamond.text = Singleton<GameDataManager>.Instance.Diamond + "";
            storeType = 3;
            LogController.Log(this, "技能购买模式", ColorType.Cyan);//Cyan
            btnPersonStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>角色</color>";
            btnWeaponStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#FFFFFF>武器</color>";
            btnSkillStory.transform.GetChild(0).GetComponent<Text>().text = "<color=#6AEDF5>技能</color>";
            btnPersonStory.GetComponent<Image>().overrideSprite = Unchecked_button;
            btnWeaponStory.GetComponent<Image>().overrideSprite = Unchecked_button;
            btnSkillStory.GetComponent<Image>().overrideSprite = Select_button;

            storePersonPage.SetActive(false);
            storeWeaponPage.SetActive(false);
            storeSkillPage.SetActive(true);
            //详情
            txtSkillName.text = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.skill_name;
            txtSkillInfo.text = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.skill_memo;
            if (Singleton<GameDataManager>.Instance.UserLevel < Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.use_level)
            {
                txtSkillUseLv.text = "<color=#E86C6C>使用等级：" + Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.use_level + "</color>";
                txtSkillUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipRed");
            }
            else
            {
                txtSkillUseLv.text = "<color=#23B8E3>使用等级：" + Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.use_level + "</color>";
                txtSkillUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipBlue");
            }
            imgSkill.GetComponent<Image>().sprite = GetRountSkillSpr(Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.skill_id);

            txtGoldBuyCount.text = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.buy_gold + "";
            txtDiamondBuyCount.text = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.buy_diamonds + "";
            storeGoldJia = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.buy_gold;
            storeDiamondJia = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Value.buy_diamonds;
            storeItemId = Singleton<GameDataManager>.Instance.GetStoreSkillDic().First().Key;
            if (Grids.childCount > 0)
                foreach (Transform child in Grids)
                {
                    Destroy(child.gameObject);
                }
            int num = 0;
            foreach (var kvp in Singleton<GameDataManager>.Instance.GetStoreSkillDic())
            {
                num++;
                GameObject item = Instantiate(storeItem, Grids);
                item.GetComponent<StoreItem>().weaponID = kvp.Key;
                if (num == 1)
                {
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //是否拥有
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        // skill_type 3 locks an unowned skill, hiding both buy buttons and showing
                        // the hint.
                        if (kvp.Value.skill_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            //是否能用金币购买

                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                        }
                    }
                    //默认选择
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;

                }
                else
                {
                    item.transform.GetChild(1).gameObject.SetActive(false);
                }

                // Skill click handler. Besides the name, memo, use level, price buttons and lock,
                // it sets the three selection fields read by the buy buttons.
                item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject clickBg = GameObject.Find("imgClickBg");
                    clickBg.SetActive(false);
                    item.transform.GetChild(1).gameObject.SetActive(true);
                    //显示该内容
                    txtSkillName.text = kvp.Value.skill_name;
                    txtSkillInfo.text = kvp.Value.skill_memo;
                    if (Singleton<GameDataManager>.Instance.UserLevel < kvp.Value.use_level)
                    {
                        txtSkillUseLv.text = "<color=#E86C6C>使用等级：" + kvp.Value.use_level + "</color>";
                        txtSkillUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipRed");
                    }
                    else
                    {
                        txtSkillUseLv.text = "<color=#23B8E3>使用等级：" + kvp.Value.use_level + "</color>";
                        txtSkillUseLv.transform.GetChild(0).GetComponent<Image>().sprite = GetTipSpr("TipBlue");
                    }

                    // The skill image sets .sprite in both the default path and the click path.
                    imgSkill.GetComponent<Image>().sprite = GetRountSkillSpr(kvp.Value.skill_id);
                    if (kvp.Value.is_owned == true)
                    {
                        btnGoldBuy.gameObject.SetActive(false);
                        btnDiamondBuy.gameObject.SetActive(false);
                        imgLock.SetActive(false);
                    }
                    else
                    {
                        if (kvp.Value.skill_type == 3)
                        {
                            btnGoldBuy.gameObject.SetActive(false);
                            btnDiamondBuy.gameObject.SetActive(false);
                            imgLock.SetActive(true);
                            imgLock.transform.GetChild(0).GetComponent<Text>().text = "通过成就任务即可获得";
                        }
                        else
                        {
                            imgLock.SetActive(false);
                            if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosTop.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosBottom.anchoredPosition;
                            }
                            else if ((kvp.Value.buy_gold > 0) && (kvp.Value.buy_diamonds <= 0))
                            {
                                btnGoldBuy.gameObject.SetActive(true);
                                btnGoldBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                                btnDiamondBuy.gameObject.SetActive(false);
                            }
                            else if ((kvp.Value.buy_gold <= 0) && (kvp.Value.buy_diamonds > 0))
                            {
                                btnGoldBuy.gameObject.SetActive(false);
                                btnDiamondBuy.gameObject.SetActive(true);
                                btnDiamondBuy.GetComponent<RectTransform>().anchoredPosition = btnPosZhong.anchoredPosition;
                            }
                            txtGoldBuyCount.text = kvp.Value.buy_gold + "";
                            txtDiamondBuyCount.text = kvp.Value.buy_diamonds + "";
                        }
                    }
                    storeGoldJia = kvp.Value.buy_gold;
                    storeDiamondJia = kvp.Value.buy_diamonds;
                    storeItemId = kvp.Key;
                }
);
                // The grid icon uses skill_file directly, while the detail image uses its "2"
                // variant.
                item.transform.GetChild(0).GetChild(0).GetComponent<Image>().overrideSprite = GetStoreItemImg(kvp.Value.skill_file);
                item.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = kvp.Value.skill_name;
                if (kvp.Value.is_owned == true)
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                }
                else
                {
                    item.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                }
            }
        }
        #endregion

        #region 动态加载图标
        /// <summary>
        /// Loads a tip icon by name, TipRed or TipBlue, from the HeadIcon folder and returns the
        /// shared SpriteItem.
        /// </summary>
        Sprite GetTipSpr(string path)
        {
            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadIcon/" + path,
                (Sprite go) =>
                {
                    SpriteItem = go;
                }, false, true);
            return SpriteItem;
        }

        /// <summary>
        /// Looks up weapon_file for id in weaponsDic, which throws KeyNotFoundException when id is
        /// absent, then loads that file from HeadIcon.
        /// </summary>
        Sprite GetPersonWeaponSpr(int id)
        {
            //根据id查找图标

            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadIcon/" + Singleton<GameDataManager>.Instance.weaponsDic[id].weapon_file,
                (Sprite go) =>
                {
                    SpriteItem = go;
                }, false, true);
            return SpriteItem;
        }

        /// <summary>
        /// Loads skillDic[id].skill_file from HeadIcon and returns the shared field, like the other
        /// helpers.
        /// </summary>
        Sprite GetSkillSpr(int id)
        {
            //根据id查找图标

            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadIcon/" + Singleton<GameDataManager>.Instance.skillDic[id].skill_file,
                (Sprite go) =>
                {
                    SpriteItem = go;
                }, false, true);
            return SpriteItem;
        }

        /// <summary>
        /// Appends "2" to the file name. For example, a skill whose skill_file is X shows
        /// HeadIcon/X2 in the detail area, while its grid cell uses HeadIcon/X.
        /// </summary>
        Sprite GetRountSkillSpr(int id)
        {
            //根据id查找图标

            Singleton<ResourcesManager>.Instance.LoadSpriteFromGameobject("Prefabs/UI/Icon/HeadIcon/" + Singleton<GameDataManager>.Instance.skillDic[id].skill_file + "2",
                (Sprite go) =>
                {
                    SpriteItem = go;
                }, false, true);
            return SpriteItem;
        }
        #endregion

        #region 购买点击  
        /// <summary>
        /// Shows a confirmation with the gold price and, on yes, posts a purchase with buy_type 1.
        /// storeType and storeItemId are read inside the dialog callback, so they reflect the state
        /// when the player answers.
        /// </summary>
        private void BtnGoldBuyClick(int id)
        {
            Singleton<PopupMessageManager>.Instance.ShowDialog("", string.Format("确定花费{0}金币购买吗？", storeGoldJia), _sure =>
            {
                if (_sure)
                {
                    // Form fields: user_id and buy_type always, plus one id field named after the
                    // tab (buy_personas_id, buy_weapons_id or buy_skill_id).
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("user_id", Singleton<GameDataManager>.Instance.UserId + "");
                    dic.Add("buy_type", "1");
                    // RewardModule.type is set to store before storeType is checked, so a
                    // storeType outside 1 to 3 still sets it even though no request is sent.
                    Singleton<RewardModule>.Instance.type = RewardType.store;
                    if (storeType == 1)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.persona;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_personas_id", storeItemId + "");
                        // The URL is OfficalServerIP plus the per-kind path. The raw response
                        // string goes to StoreModule.BuyStoreResult. The gold and diamond labels
                        // on this panel are not touched here; they change on the next Init call.
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_buyPerson), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });

                    }
                    else if (storeType == 2)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.weapon;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_weapons_id", storeItemId + "");
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_buyWeapon), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });
                    }
                    else if (storeType == 3)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.skill;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_skill_id", storeItemId + "");
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_BuySkill), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });
                    }
                }
                else
                {
                    // Cancelling only writes a log line.
                    LogController.Log(this, "不用金币买了");
                }
            });
        }

        /// <summary>
        /// Diamond counterpart of the gold purchase: the same form fields, RewardModule settings
        /// and endpoints, but with buy_type 2 and the diamond price in the prompt.
        /// </summary>
        private void BtnDiamondBuyClick(int id)
        {
            Singleton<PopupMessageManager>.Instance.ShowDialog("", string.Format("确定花费{0}钻石购买吗？", storeDiamondJia), _sure =>
            {
                if (_sure)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("user_id", Singleton<GameDataManager>.Instance.UserId + "");
                    dic.Add("buy_type", "2");
                    Singleton<RewardModule>.Instance.type = RewardType.store;
                    if (storeType == 1)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.persona;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_personas_id", storeItemId + "");
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_buyPerson), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });

                    }
                    else if (storeType == 2)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.weapon;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_weapons_id", storeItemId + "");
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_buyWeapon), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });
                    }
                    else if (storeType == 3)
                    {
                        Singleton<RewardModule>.Instance.wuPinType = WuPinType.skill;
                        Singleton<RewardModule>.Instance.id = storeItemId;
                        dic.Add("buy_skill_id", storeItemId + "");
                        MonoSingleton<DownloadManager>.Instance.HttpPost((AppConst.OfficalServerIP + AppConst.Url_BuySkill), dic,
                       (string obj) =>
                       {
                           Singleton<StoreModule>.Instance.BuyStoreResult(obj);
                       });
                    }
                }
                else
                {
                    LogController.Log(this, "不用钻石买了");
                }
            });
        }

        /// <summary>
        /// Only deactivates the object. The grid and the selection state stay until OnEnable
        /// rebuilds them on the next activation.
        /// </summary>
        private void BtnCloseStoreClick()
        {
            this.gameObject.SetActive(false);
        }
        #region 关闭服务器维护提示
        private void CloseServerRepair()
        {

        }
        #endregion

        #region 调试输出日志信息
        /// <summary>
        /// Writes a fixed test line through LogController.
        /// </summary>
        public void DebugTest()
        {
            LogController.Log(this, "测试日志");
        }
        #endregion
        #endregion

    }
}
